/*
 * Outfit is an interactable item whose skin is attached to a character's bones when worn. While
 * the skin is equipped, a separate on-ground object is hidden, and it is shown again when the skin
 * is taken off. The OutfitData is created lazily, filled with the static-data path in
 * ProcessStaticID, replaced outright by ResetData, and given full durability from the SROutfit
 * record in Start. Overlord extends it into a ground creature run by a timer state machine in
 * Update: it hides, idles, then walks in straight legs, turning at the end of each leg relative to
 * the player. Interacting with an Overlord queues its data, and a coroutine adds that data to the
 * player's inventory one frame later before destroying the object.
 */
using System;
using System.Collections.Generic;
using NodeCanvas.StateMachines;
using TalneRex;
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

/// <summary>
/// Outfit works like a wearable that will attach to the user
/// </summary>
public partial class Outfit : InteractableItem
{
    // Variables
    [Header("Outfit Settings")]
    // The skin value tells the skin this outfit going to use.
    public Skin           skin;
    /// <summary>
    /// Hidden by EquipSkin and reactivated by UnequipSkin, so only one of the worn skin and this
    /// ground object shows at a time.
    /// </summary>
    public GameObject     onGroundVersion;
    [Tooltip("How many inventory slots this outfit gives while worn (bags)")]
    public int            inventorySlotCount;
    public int            InventorySlotCount => inventorySlotCount;
    /// <summary>
    /// Filled in Start. OnEnterEquipped reads its bodyMask, so equipping before Start has run finds
    /// it null.
    /// </summary>
    public SROutfit       _sdRecord;
    // BEHAVIOR
    public OutfitData _data;
    /// <summary>
    /// Lazily creates the data on first read and resets it against this item. After ResetData is
    /// given null, the next read builds a fresh one.
    /// </summary>
    public OutfitData Data
    {
        get
        {
            if( _data == null)
            {
                _data = new OutfitData();
                _data.ResetItem(this);
            }

            return _data;
        }
    }
    
    /// <summary>
    /// Going through Data rather than _data makes sure a data object exists before the resources
    /// path is written, and before the base class processes the ID.
    /// </summary>
    public override void ProcessStaticID()
    {
        // Prepare Data
        Data._resourcesPath = staticDataID;

        base.ProcessStaticID();
    }

    public override void ResetData(ObjectData inData)
    {
        base.ResetData(inData);
        
        // The cast assumes the base class was handed an OutfitData; any other ObjectData type
        // throws an InvalidCastException here.
        _data = (OutfitData) inData;
    }
    
    public override void Start()
    {
        base.Start();
        // Start looks up the record by staticDataID, so ProcessStaticID or the inspector must have
        // set that ID before this point.
        _sdRecord = StaticDataManager.GetItemData<SROutfit>(staticDataID);
        // Runs on every Start, so durability begins at the record's durabilityMax whatever value
        // the data object held beforehand.
        Data._durability = _sdRecord.durabilityMax;
    }

    // EQUIP
    public override void OnEnterEquipped()
    {
        // Tell the player to attach an outfit with this skin onto them
        BodyMask.TryAdd(_sdRecord.bodyMask);
        var player = Player.Instance;
        if( player != null )
        {
            // The player's own transform serves as owner, root bone and renderer root alike, so
            // the skin binds directly under the player object.
            EquipSkin( player.transform, player.transform, player.transform );
        }
    }

    public override void OnExitEquipped()
    {
        // Only the skin is undone here; the body mask added on equip is not removed in this
        // method.
        UnequipSkin();
    }

    // INTERACT
    public override void OnEnterInRange()
    {
        base.OnEnterInRange();
    }
    
    public void EnableCloth(bool inEnable)
    {
        // With no skin assigned, cloth toggling and the motion clear below both do nothing.
        if( skin != null )
        {
            skin.EnableCloth( inEnable );
        }
    }
    
    /// <summary>
    /// Clothes are physics based, this will cause instability when an outfit soon good, delete it far, respawn again.
    /// This function zero the transform effecting the cloth, to avoid cloth calculation instability.
    /// </summary>
    public void ClearClothTransformMotion()
    {
        if( skin != null )
        {
            skin.ClearClothTransformMotion();
        }
    }
    
    /// <summary>
    /// Call when the player is equipping this outfit into a wearable.
    /// This will cause the visual mesh and rigging setup to the player body, or AI's body.
    /// </summary>
    public void EquipSkin( Transform inOwner, Transform inRootBone, Transform inRendererRoot, bool inUI = false )
    {
        // An outfit without a skin returns before hiding the ground version, so the ground object
        // stays visible.
        if( skin == null )
        {
            return;
        }

        if( onGroundVersion != null )
        {
            onGroundVersion.SetActive( false );
        }

        skin.ApplySkin( inOwner, inRootBone, inRendererRoot );
        if( inUI )
        {
            // The UI flag is only ever switched on here. A non-UI equip leaves whatever value an
            // earlier UI equip set, until UnequipSkin is called with inUI true.
            skin.FurInUI = true;
        }
    }
    
    /// <summary>
    /// This will remove the visual object's transform, parent, bones, and restore its initial status.
    /// </summary>
    public void UnequipSkin( bool inUI = false)
    {
        if( skin == null )
        {
            return;
        }

        // The UI flag is cleared before the skin is destroyed, so Destroy runs with the flag
        // already off.
        if( inUI )
        {
            skin.FurInUI = false;
        }
        skin.Destroy();

        // Brought back only after the skin is gone, which reverses the order EquipSkin used.
        if( onGroundVersion != null )
        {
            onGroundVersion.SetActive( true );
        }
    }
}

/// <summary>
/// An outfit that hides, idles and wanders on the ground until the player takes it.
/// </summary>
public class Overlord : Outfit
{
    // variables
    public enum State
    {
        None,
        /// <summary>
        /// Entered from OnEnable and timed by hideTime; the base collider stays off in this state.
        /// </summary>
        Hide,
        Idle,
        Walk
    }

    public readonly int AwakeHash = Animator.StringToHash( "Awake" );
    public readonly int HideHash = Animator.StringToHash( "Hide" );
    public readonly int WalkHash = Animator.StringToHash( "Walk" );
    
    /// <summary>
    /// Used as-is for the first countdown after each enable, with no random spread.
    /// </summary>
    [Tooltip( "Hide how many second before it comes out to idle" )]
    public float              hideTime;

    /// <summary>
    /// The actual idle time is drawn between 75% and 125% of this value; for example 4 gives a
    /// duration between 3 and 5 seconds.
    /// </summary>
    [Tooltip( "Idle how many second before it starts moving" )]
    public float              idleTime;

    [Tooltip( "What's the move speed? meter per second" )]
    public float              moveSpeed;

    [Tooltip( "The turn speed. degree per second" )]
    public float              turnSpeed;
    
    /// <summary>
    /// Used both as the walk duration in seconds and, squared, as the distance in meters that ends
    /// a straight leg. For example, 3 walks for 3 seconds and re-aims after every 3 meters (9
    /// squared).
    /// </summary>
    [Tooltip( "How many second this wander straight before turn again" )]
    public float              wanderStraightTime;

    // self references
    public CharacterController _cacheController;
    public Animator            _cacheAnimator;

    // Life cycle
    public State _state;
    public State _previousState;
    public OutfitData _delayToInventory;
    public Vector3          _start;
    public Vector3          _faceDirection;
    public Quaternion       _targetRotation;

    // Status
    public float            _timer;
    
    // For ground detection
    public int              _groundRayFrame;
    public int              _collisionMask;
    /// <summary>
    /// A single-slot buffer that each downward ray in RotateBaseOnGround writes into without
    /// allocating.
    /// </summary>
    public RaycastHit[]     pHitsResult = new RaycastHit[ 1 ];
    /// <summary>
    /// Collects the ground hits of one RotateBaseOnGround call; the hitIndex &lt; 4 guards mean at
    /// most four slots are filled.
    /// </summary>
    public RaycastHit[]     hitResult   = new RaycastHit[ 5 ];

    [Tooltip( "The base the overlord stands on, shown once it is out of hiding" )]
    public GameObject       _collide;
    public GameObject       collide => _collide;

    public Player           player => Player.Instance;

    public override void Awake()
    {
        base.Awake();

        _cacheController = GetComponent< CharacterController >();
        _cacheAnimator   = GetComponent< Animator >();
    }

    public override void OutOfRange()
    {
        // DO NOTHING. Prevent base class self destroy logic.
    }

    public override bool InteractCallback( Player inActivator )
    {
        // A non-null _delayToInventory makes Update return early, freezing the creature until the
        // coroutine destroys it.
        _delayToInventory = _data;
        
        StartCoroutine( DelayBackToInventory() );
        return false;
    }

    public void OnEnable()
    {
        // We hide right side after spawn
        _state = State.Hide;
        // The base stays hidden while hiding and is only shown when the Hide state times out into
        // Idle.
        _collide.SetActive( false );
        _cacheAnimator.Play( "Hide" );
        // The leg start point is reset here, so distance checks in Walk measure from the spawn or
        // re-enable position.
        _start          = transform.position;
        _faceDirection  = Vector3.forward;
        _targetRotation = Quaternion.identity;
        _timer          = hideTime;
        // Used by the open-space raycast in Walk; RotateBaseOnGround builds its own mask from
        // different layers.
        _collisionMask  = LayerMask.GetMask( "Meshable", "Default" );
    }

    public void Update()
    {
        if( _delayToInventory != null )
        {
            return;
        }
        
        // The timer is clamped only by the state checks below; it may go slightly negative before
        // a state reads it.
        if( _timer > 0 )
        {
            _timer -= Time.deltaTime;
        }

        if( _previousState != _state )
        {
            _previousState = _state;
        }

        switch( _state )
        {
            case State.None : break;

            case State.Hide :
                
                // The first Hide timeout moves to Idle, and Idle and Walk then alternate for the
                // rest of the creature's life.
                if( _timer <= 0 )
                {
                    _state = State.Idle;
                    _timer = Random.Range( idleTime * .75f, idleTime * 1.25f );
                    _collide.SetActive( true );
                    _cacheAnimator.Play( "Idle" );
                }

                break;

            case State.Idle :
                
                if( _timer <= 0 )
                {
                    _state = State.Walk;
                    
                    // Face forward when start wanderring
                    _faceDirection  = Vector3.forward;
                    // Each walk starts facing world forward; _targetRotation matches it, so no
                    // turn happens until the first leg ends.
                    _targetRotation = Quaternion.identity;
                    
                    _cacheAnimator.Play( "Walk" );
                    _timer = wanderStraightTime;
                }

                break;

            case State.Walk :
                
                if( _timer <= 0 )
                {
                    _state = State.Idle;
                    _cacheAnimator.Play( "Idle" );
                    
                    _timer = Random.Range( idleTime * .75f, idleTime * 1.25f );
                }
                else
                {
                    // Turning is capped at turnSpeed degrees per second while the move uses the
                    // direction already chosen, so the body can lag behind its path during a turn.
                    transform.rotation = Quaternion.RotateTowards( transform.rotation, _targetRotation, turnSpeed * Time.deltaTime );
                    _cacheController.Move( _faceDirection * moveSpeed * Time.deltaTime );

                    // Compares squared distances to avoid a square root. When triggered, the leg
                    // restarts from the current position, so re-aiming happens once per leg
                    // length.
                    if( Vector3.SqrMagnitude( transform.position - _start ) >= wanderStraightTime * wanderStraightTime )
                    {
                        // Flick the base of overlord to help player locate.
                        RotateBaseOnGround();
                        
                        // Check free space
                        var viewVector = player.GetCenter() - transform.position;
                        // The ray runs from this object toward the player's center and stops at
                        // the player's distance, so it only hits something lying between the two.
                        var bCastHit   = Physics.Raycast( transform.position, viewVector, out var raycastHit, viewVector.magnitude, _collisionMask );
                        
                        // We are compute the rotation:
                        // 1, The view vector from player to us can give us the direction.
                        // 2, the ray cast can give us the angle.
                        
                        // Setup new target
                        _faceDirection      = bCastHit 
                                                  ? (raycastHit.point - transform.position).normalized
                                                  : Vector3.Dot( Vector3.forward, viewVector.normalized ) > 0 ? Vector3.forward : Vector3.right * ( UnityEngine.Random.Range( 0, 100 ) >= 50 ? 1 : -1 );
                        // The new facing takes effect gradually through RotateTowards on the
                        // following frames.
                        _targetRotation     = Quaternion.LookRotation( _faceDirection, Vector3.up );
                        _start              = transform.position;
                    }
                }
                
                break;
        }
    }

    /// <summary>
    /// Aligns the body to the ground by casting rays down from its center and from the first four
    /// vertices of the base mesh. It then tilts toward every recorded hit whose normal is not
    /// straight up and eases the rotation in.
    /// </summary>
    public void RotateBaseOnGround()
    {
        List<Vector3> vertices = new List<Vector3>();
        var           mf       = collide.GetComponent< MeshFilter >();
        mf.mesh.GetVertices( vertices );

        // Pads meshes with fewer than four vertices using the local origin, so the four corner
        // reads below cannot go out of range.
        while( vertices.Count < 4 )
        {
            vertices.Add( Vector3.zero );
        }

        // Get the 4 corners from vertices one by one
        var bottomCenter = transform.position + Vector3.down * _cacheController.height * .5f;

        // Variables to save up distance from raycast.
        float      distanceToGround;
        var        leftForward   = ( transform.TransformPoint( vertices[ 0 ] ) - bottomCenter );
        var        rightForward  = ( transform.TransformPoint( vertices[ 1 ] ) - bottomCenter );
        var        rightBackward = ( transform.TransformPoint( vertices[ 2 ] ) - bottomCenter );
        var        leftBackward  = ( transform.TransformPoint( vertices[ 3 ] ) - bottomCenter );

        var resultRotation   = Quaternion.identity;
        // Ground rays only see the Meshable and Vegetation layers.
        var hitRaycastLayers = 1 << LayerMask.NameToLayer( "Meshable" ) | 1 << LayerMask.NameToLayer( "Vegetation" );

        // At most two passes. The second pass only runs when the first one recorded no hit, and it
        // uses corner offsets twice as long.
        var raycastLimitMax = 2;
        var hitIndex        = 0;

        // Use Raycast to get the ground
        // https://docs.unity3d.com/ScriptReference/Physics.Raycast.html
        for( var i = 0; i < raycastLimitMax; i++ )
        {
            // A hit under the center is recorded and ends the loop at once, so the corner rays are
            // skipped and the center normal alone drives the tilt. Each ray reaches half the
            // object's local y scale.
            if( Physics.RaycastNonAlloc( transform.position, -Vector3.up, pHitsResult, transform.localScale.y / 2, hitRaycastLayers ) > 0 )
            {
                if( hitIndex < 4 )
                {
                    hitResult[ hitIndex ].point  = pHitsResult[ 0 ].point;
                    hitResult[ hitIndex ].normal = pHitsResult[ 0 ].normal;
                    hitIndex++;
                }

                break;
            }

            if( Physics.RaycastNonAlloc( leftForward + transform.position, -Vector3.up, pHitsResult, transform.localScale.y / 2, hitRaycastLayers ) > 0 )
            {
                if( hitIndex < 4 )
                {
                    hitResult[ hitIndex ].point  = pHitsResult[ 0 ].point;
                    hitResult[ hitIndex ].normal = pHitsResult[ 0 ].normal;
                    hitIndex++;
                }
            }

            if( Physics.RaycastNonAlloc( rightForward + transform.position, -Vector3.up, pHitsResult, transform.localScale.y / 2, hitRaycastLayers ) > 0 )
            {
                if( hitIndex < 4 )
                {
                    hitResult[ hitIndex ].point  = pHitsResult[ 0 ].point;
                    hitResult[ hitIndex ].normal = pHitsResult[ 0 ].normal;
                    hitIndex++;
                }
            }

            if( Physics.RaycastNonAlloc( rightBackward + transform.position, -Vector3.up, pHitsResult, transform.localScale.y / 2, hitRaycastLayers ) > 0 )
            {
                if( hitIndex < 4 )
                {
                    hitResult[ hitIndex ].point  = pHitsResult[ 0 ].point;
                    hitResult[ hitIndex ].normal = pHitsResult[ 0 ].normal;
                    hitIndex++;
                }
            }

            if( Physics.RaycastNonAlloc( leftBackward + transform.position, -Vector3.up, pHitsResult, transform.localScale.y / 2, hitRaycastLayers ) > 0 )
            {
                if( hitIndex < 4 )
                {
                    hitResult[ hitIndex ].point  = pHitsResult[ 0 ].point;
                    hitResult[ hitIndex ].normal = pHitsResult[ 0 ].normal;
                    hitIndex++;
                }
            }

            if( hitIndex > 0 )
            {
                // While we got information
                break;
            }
            else
            {
                // We don't
                leftForward   *= 2;
                rightForward  *= 2;
                rightBackward *= 2;
                leftBackward  *= 2;
            }
        }

        // Full offset
        if( hitIndex == 0 )
        {
            // With no ground found, the rotation and _groundRayFrame are left unchanged.
            return;
        }
        else if( hitIndex == 5 )
        {
            _groundRayFrame = Time.frameCount + 30;
        }

        // COMPLETE
        for( var i = 0; i < hitRaycastLayers; i++ )
        {
            // Only indexes below hitIndex hold hits from this call; the loop skips everything past
            // them.
            if( i >= hitIndex )
            {
                continue;
            }

            // Compute Rotation on Normal
            distanceToGround = hitResult[ i ].normal == Vector3.up ? 0 : 1;

            if( distanceToGround <= 0 )
            {
                continue;
            }

            // Each tilt turns the right-forward offset toward the hit normal by at most π/8
            // radians (22.5°), and the tilts are multiplied together. Two sloped hits can
            // therefore add up to about 45°.
            var normalRotation = Quaternion.FromToRotation( rightForward * distanceToGround, Vector3.RotateTowards( rightForward, hitResult[ i ].normal.normalized, Mathf.PI * .125f, 1024 ) );
            resultRotation *= normalRotation;
        }

        // THIRD PASS
        transform.rotation = Quaternion.Lerp( transform.rotation, resultRotation, 8f * Time.deltaTime );

        // End
        _groundRayFrame = Time.frameCount + 125;
    }

    /// <summary>
    /// Runs from InteractCallback. The ground version is removed first, and the data is added to
    /// the inventory one frame later, just before this object is destroyed.
    /// </summary>
    public System.Collections.IEnumerator DelayBackToInventory()
    {
        Destroy( onGroundVersion );

        yield return null;

        // The null check means a second pass through this coroutine cannot add the same data
        // twice, because the field is cleared after the first add.
        if( _delayToInventory != null )
        {
            player.PlayerData.AddToInventory( _delayToInventory, InventoryTabType.Invalid, true );
            _delayToInventory = null;
        }

        Destroy( gameObject );
    }

}

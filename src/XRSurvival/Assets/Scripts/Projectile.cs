using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TalneRex.Data;
using TalneRex.Data.PublicEnum;
using TalneRex.UI;
using PathologicalGames;
using RootMotion.Dynamics;
using UnityEngine;

public partial class Projectile : InteractableItem
{
    /// <summary>
    /// depth is negative, so the root sinks into the surface against the hit normal. For example,
    /// hit point (0,0,0) with normal (0,1,0) gives (0,-0.75,0).
    /// </summary>
    public const float depth = -0.75f; // depth to how far the projectile penetrates into the hit object

    [Header("Arrow Settings")]
    [Tooltip("If this is not to 0 then the override damage will be used, by default the bow determines the damage of the arrow.")]
    public float overrideArrowDamage;

    public PoolNames.PoolManagerObj onHitEffect;
    public float breakChance;
    public bool allowActorBreakChanceOverride; //i.e, play_arrow has 0.5f break chance but actor/arena can override.
    public PoolNames.PoolManagerObj onBreakEffect;
    public PoolNames.MasterAudioSound onBreakSound;
    public PoolNames.MasterAudioSound flyLoopSound;
    public DarkTonic.MasterAudio.PlaySoundResult _flyLoopSoundResult;
    public PoolNames.MasterAudioSound onHitSound;

    public GameObject trailGO;
    public LayerMask hitLayers;
    [Tooltip("The layers to hit if this arrow is shot by an enemy")]
    public LayerMask playerHitLayers;
    [Tooltip("Setting this to true will make the projectile hit the target a little easier")]
    public bool useExtraSphereCastForHit;
    [Tooltip("If set to true this arrow will stick to anything even items, but the collider will turn to trigger to it doesn't interfere with collision")]
    public bool
        allowStickToAnything;
    [Tooltip("If set to greater than 1, then the arrow will despawn after a certain amount of time being stuck.")]
    public float despawnAfterHitTime;

    public float _despawnTimer;

    [Tooltip("Set any objects here you wish to hide while the projectile is in the quiver.")]
    public GameObject[] hideInQuiver;

    public Vector3 _lastPosition;
    public List<Transform> _allowStickToAnythingHitTriggerByArrows = new List<Transform>();
    public Transform _trail;
    public float _arrowDamage;

    public BoxCollider _cacheBoxCollider;
    public DeformCollision _deformCol;
    public int _triIndex;
    public Vector3 _baryCentricCoo;
    public bool _isFollowingDeform;
    public bool _isStuckChild;

    public float _breakChanceOverride;

    public bool
        _shoot; //Some scripts like WeaponHitBox will call OnHit even if it isn't really shooting the projectile, this is to prevent that.

    public bool _playerAsTarget;
    public bool _targetAll;
    public bool _tempResult;
    public SRProjectile _sdRecord;
    public ProjectileData _data;
    public Vector3 _fireLocation;

    public string _sceneRefID;
    public bool isStuck;
    public bool isThrown;
    public bool _isInWater;
    public bool _isEnteredRegion;
    [Tooltip("The arrow's root, the object that flies; this object when not set")]
    public Transform _cacheTransform;
    [Tooltip("The arrow's physics object under the root; this object when not set")]
    public Transform _physicsTransform;
    public PhysicsAgent _cacheAgent;
    [Tooltip("The body parts the flying arrow checks for hits")]
    public List<Transform> _bodyPart;

    // The arrow's flying body: the puppet that is active while it flies, its collider and its rigidbody.
    public class PhysicsAgent
    {
        public Transform transform;
        public PuppetMaster puppet;
        public Collider collider;
        public Rigidbody body;
        public PuppetMaster.Mode _mode;

        /// <summary>
        /// Components are looked up only on inRoot, and any of them may be missing. The members
        /// below guard against a missing puppet, collider or body.
        /// </summary>
        public PhysicsAgent(Transform inRoot)
        {
            transform = inRoot;
            puppet = inRoot.GetComponent<PuppetMaster>();
            collider = inRoot.GetComponent<Collider>();
            body = inRoot.GetComponent<Rigidbody>();
        }

        /// <summary>
        /// Without a PuppetMaster the last value set is kept in _mode, so reading back returns what
        /// was written.
        /// </summary>
        public PuppetMaster.Mode mode
        {
            get { return puppet != null ? puppet.mode : _mode; }
            set { _mode = value; if (puppet != null) puppet.mode = value; }
        }

        public bool isTrigger
        {
            get { return collider != null && collider.isTrigger; }
            set { if (collider != null) collider.isTrigger = value; }
        }

        /// <summary>
        /// This is zero without a Rigidbody. CheckForActorHit then reports zero hit angles.
        /// </summary>
        public Vector3 physicalVelocity => body != null ? body.velocity : Vector3.zero;

        public T GetComponent<T>() => transform.GetComponent<T>();
    }

    public bool Shoot
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _shoot; }
    }

    public ProjectileData Data
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _data; }
    }

    public Vector3 FireLocation
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _fireLocation; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessStaticID()
    {
        _sceneRefID = Tools.GetUniqueID(GetType(), this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ResetData(ObjectData inData)
    {
        _data = inData as ProjectileData;
    }

    /// <summary>
    /// Keeps the trigger flags of the agent collider and the box collider equal to the stuck state.
    /// A stuck arrow then stops colliding but can still raise trigger events.
    /// </summary>
    public bool IsStuck
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return isStuck; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            isStuck = value;
            if (isStuck)
            {
                _cacheAgent.isTrigger = true;
                _cacheBoxCollider.isTrigger = true;
            }
            else
            {
                _cacheAgent.isTrigger = false;
                _cacheBoxCollider.isTrigger = false;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Awake()
    {
        base.Awake();

        _cacheBoxCollider = GetComponent<BoxCollider>();
        if (_cacheTransform == null)
            _cacheTransform = transform;
        if (_physicsTransform == null)
            _physicsTransform = transform;
        // Must follow the fallback above. The agent reads its components from _cacheTransform
        // once, so later changes to _cacheTransform do not reach it.
        _cacheAgent = new PhysicsAgent(_cacheTransform);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Start()
    {
        MessageKit.addObserver(Messages.DayNightCycle_DayChanged, DayNightCycle_DayChanged);
        MessageKit.addObserver(Messages.OnInventoryChange, OnInventoryChange);
        MessageKit.addObserver(Messages.GameplayUIToggle, GameplayUIToggle);
        // Run once by hand so a projectile that is already stuck when it starts gets its despawn
        // timer.
        DayNightCycle_DayChanged();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        // Passing isStuck keeps a stuck arrow stuck, with both colliders as triggers, through the
        // reset, and keeps a loose arrow loose.
        ResetProjectile(isStuck);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void NockArrow()
    {
        ResetProjectile(false);
    }

    /// <summary>
    /// Returns the arrow to its unshot state. StopAllCoroutines ends the flight coroutine, but the
    /// despawn coroutines run on Level.Instance and keep going; they despawn only while isStuck is
    /// still true.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetProjectile(bool registerOnGround)
    {
        _isEnteredRegion = false;

        // Unsubscribe before dropping the reference, or the old controller would still call
        // DeformReset.
        if (_isFollowingDeform && _deformCol != null)
        {
            _deformCol.DeformCollisionReset -= DeformReset;
            _deformCol = null;
        }

        useExtraSphereCastForHit = false;
        allowStickToAnything = false;
        StopAllCoroutines();
        _trail = null;
        _isFollowingDeform = false;
        _isStuckChild = false;

        //Re-enable the arrow, just in case the arrow is nocked/pick up/restock
        _physicsTransform.localPosition = Vector3.zero;
        _physicsTransform.localEulerAngles = Vector3.zero;
        _cacheForm.localPosition = Vector3.zero;
        _cacheForm.localEulerAngles = Vector3.zero;

        _cacheAgent.mode = PuppetMaster.Mode.Disabled;
        _cacheBoxCollider.enabled = true;

        _cacheBoxCollider.isTrigger = false;
        _cacheAgent.isTrigger = false;

        // Replaces the two trigger flags set just above with registerOnGround.
        IsStuck = registerOnGround;
        isThrown = false;
        _cacheTransform.parent = null;

        foreach (var go in hideInQuiver)
        {
            go.SetActive(false);
        }

        TrailRendererToggle(false);
    }

    public override void OnEnterInRange()
    {
        base.OnEnterInRange();

        // Vector3.zero means nothing was saved, so an arrow stored exactly at the world origin is
        // not restored.
        if (_lastPosition != Vector3.zero)
        {
            _cacheAgent.transform.position = _lastPosition;
        }
    }

    public override void OutOfRange()
    {
        base.OutOfRange();
        _lastPosition = _cacheAgent.transform.position;
    }

    /// <summary>
    /// force is the starting velocity in units per second, fed to Co_MoveInPowerDirection; a zero
    /// force leaves the arrow in place. isThrown must be set before the coroutine starts, because
    /// its loop runs only while isThrown is true.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShootProjectile(Vector3 force, float damage, bool playerAsTarget = false, bool inTargetAll = false)
    {
        _shoot = true;
        _playerAsTarget = playerAsTarget;
        _targetAll = inTargetAll;

        _arrowDamage = damage;
        _physicsTransform.localPosition = Vector3.zero;
        _physicsTransform.localEulerAngles = Vector3.zero;

        //Fake physics transform with parent of the bow arrow till the arrow is actually shoot
        _cacheForm.localPosition = Vector3.zero;
        _cacheForm.localEulerAngles = Vector3.zero;
        isThrown = true;
        _cacheAgent.mode = PuppetMaster.Mode.Active;
        _cacheBoxCollider.enabled = true;
        _cacheBoxCollider.isTrigger = false;
        StartCoroutine(Co_MoveInPowerDirection(force));
        TrailRendererToggle(true);
    }

    /// <summary>
    /// Sticks the arrow at once at inPoint along inNormal. ProjectileHit runs before the flight
    /// coroutine, so that coroutine sees isStuck and ends immediately. The timed despawn here
    /// starts whatever despawnAfterHitTime is, so with 0 the stuck arrow goes almost at once.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InstantHitProjectile(Transform inTransform, Vector3 inPoint, Vector3 inNormal, float damage)
    {
        _shoot = true;
        _arrowDamage = damage;
        _physicsTransform.localPosition = Vector3.zero;
        _physicsTransform.localEulerAngles = Vector3.zero;

        //Fake physics transform with parent of the bow arrow till the arrow is actually shoot
        _cacheForm.localPosition = Vector3.zero;
        _cacheForm.localEulerAngles = Vector3.zero;
        isThrown = true;
        _cacheAgent.mode = PuppetMaster.Mode.Active;
        _cacheBoxCollider.enabled = true;
        _cacheBoxCollider.isTrigger = false;
        ProjectileHit(inTransform, new RaycastHit()
        {
            point = inPoint,
            normal = inNormal
        });

        StartCoroutine(Co_MoveInPowerDirection(Vector3.zero));
        Level.Instance.StartCoroutine(Co_DisableAfterSeconds());
    }

    /// <summary>
    /// Does anything only when trailGO is set. The trail is a pooled object parented to the flying
    /// root; turning it off despawns it and drops the reference.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TrailRendererToggle(bool toggle)
    {
        if (trailGO != null)
        {
            if (toggle)
            {
                _trail = Level.SpawnObj("PlayerArrowTrail").transform;
                _trail.SetParent(_cacheTransform);
                _trail.localPosition = Vector3.zero;
                _trail.localRotation = Quaternion.identity;
            }
            else
            {
                if (_trail != null)
                {
                    Level.Despawn(_trail);
                    _trail.GetComponent<TrailRenderer>().enabled = false;
                    _trail = null;
                }
            }
        }
    }

    /// <summary>
    /// Sticks the arrow into trans at the hit. Physics is shut off on every call while shot, even
    /// for an arrow that is already stuck; the rest runs only for the first hit.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProjectileHit(Transform trans, RaycastHit hitInfo)
    {
        if (!_shoot)
        {
            return;
        }

        //If we don't deactivate the arrow, then the arrow will not poof(kinematic physics) when exposed to direct force!
        _cacheAgent.mode = PuppetMaster.Mode.Disabled;
        _cacheBoxCollider.enabled = false;

        if (isStuck)
        {
            return;
        }

        IsStuck = true;
        // The timed despawn starts before the muscle check. Arrows that hit a puppet muscle
        // therefore still time out, even though they return without being parented.
        DespawnProjectile();

        if (_cacheAgent.GetComponent<MuscleCollisionBroadcaster>() != null)
        {
            return;
        }

        iTween.Stop(gameObject);

        //Attach this to the terrain and turn off the physics, so that explosion force will not affect this arrow
        Transform part = trans;
        Transform parentTrans = trans;
        if (part != null)
        {
            //If the part is the terrain, we need to set the scale of the arrow so it matches with its world size
            Vector3 pScale = part.localScale;

            if (pScale != Vector3.zero)
            {
                // Divides out the parent's own localScale so the arrow keeps its size once
                // parented. For example, parent (2,2,2) with arrow (1,1,1) gives (0.5,0.5,0.5).
                // The scales of the parent's ancestors are not compensated.
                _cacheTransform.localScale = new Vector3(1 / (pScale.x / transform.localScale.x),
                    1 / (pScale.y / transform.localScale.y),
                    1 / (pScale.z / transform.localScale.z));
            }
        }
        else
        {
            Vector3 pScale = part.localScale;
            Vector3 child = transform.localScale;

            _cacheTransform.localScale = new Vector3(child.x / pScale.x,
                child.y / pScale.y,
                child.z / pScale.z);
        }

        Debug.DrawRay(hitInfo.point - hitInfo.normal, hitInfo.normal * 2, Color.yellow, 5f, false);
        _cacheTransform.position = hitInfo.point + hitInfo.normal * depth;
        // The look target is 1.75 units out along the normal from the sunk position, so the
        // forward axis points out of the surface.
        _cacheTransform.LookAt(hitInfo.point + hitInfo.normal, hitInfo.normal);
        // The water test uses the sunk position, not the hit point.
        _isInWater = _cacheTransform.position.y <= Level.waterHeight;
        transform.parent = parentTrans;

        // If this projectile is parented to a deform controller then it must belong to a game object that is deformable
        // If that is the case we need to capture the bindings to the surface thay hit and follow them if needs be.

        _deformCol = parentTrans.GetComponentInChildren<DeformCollision>();

        // Following happens only under an Animator. The triangle index and barycentric coordinate
        // locate the hit on the mesh, and the subscription is dropped by ResetProjectile or
        // DeformReset.
        if (_deformCol != null && parentTrans.GetComponentInParent<Animator>() != null)
        {
            _deformCol.DeformCollisionReset += DeformReset;
            _isFollowingDeform = true;
            _triIndex = hitInfo.triangleIndex;

            Vector3 p = hitInfo.barycentricCoordinate;

            _baryCentricCoo = p;
        }

        TrailRendererToggle(false);
        // The arrow has stuck, now lets see if it should break
        MaybeBreak(part, hitInfo.point);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PostLateUpdate()
    {
        // Runs only while stuck as a child and following a deform, and only while the controller's
        // enableCleanUp is off.
        if (_isStuckChild && _isFollowingDeform)
        {
            //if we are parented to a deform controller which has collided with the projectile then we need to scale,
            //this is because the deform controller compensates for the weird scaling that comes with parenting

            if (_deformCol != null && !_deformCol.enableCleanUp)
            {
                Rigidbody r = _deformCol.cachedRigidbody;

                // Any vector scaled by Vector3.zero is zero, so globalCOM equals r.position.
                Vector3 globalCOM = r.position + r.rotation * Vector3.Scale(r.inertiaTensor, r.inertiaTensorRotation * Vector3.zero);
                Vector3 localCOM = transform.InverseTransformPoint(globalCOM);

                // Scales the offset from that point by the body's lossyScale. For example, offset
                // (1,0,0) with lossyScale (2,2,2) becomes (2,0,0).
                Vector3 diff = Vector3.Scale(transform.localPosition - localCOM, r.transform.lossyScale);
                transform.localPosition = localCOM + diff;

                // Cancels the difference between the body transform's rotation and the rigidbody's
                // rotation.
                Quaternion rot = r.transform.rotation * Quaternion.Inverse(r.rotation);
                transform.localRotation = Quaternion.Inverse(rot);
            }
        }
    }

    /// <summary>
    /// Returns true when the arrow broke and its root was despawned. The actor override applies
    /// only when allowed and above 0, so an override of 0 keeps breakChance. A chance of 0 or less
    /// never breaks; 0.5 breaks about half the hits.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool MaybeBreak(Transform inTransform, Vector3 inPoint)
    {
        float breakChanceCalc = breakChance;

        if (allowActorBreakChanceOverride && _breakChanceOverride > 0)
        {
            breakChanceCalc = _breakChanceOverride;
        }

        //If we arrow break chance is greater than 0, then don't play hit sounds/visual, it will only play when the arrow breaks.
        if (breakChanceCalc > 0 && Random.Range(0f, 1f) < breakChanceCalc)
        {
            // Arrows tagged Indicator skip effects and sounds but still break and despawn.
            if (tag != "Indicator")
            {
                PoolNames.PoolManagerObj fx =
                    Level.SpawnObj(onBreakEffect, _cacheTransform.position, _cacheTransform.rotation);

                //Don't show the broken arrow if we hit an enemy (because the arrow will be stuck)
                if (inTransform.GetComponent<Actor>() == null)
                {
                    GameObject broken = Level.SpawnObj("ArrowProj_Broken");
                    broken.transform.position = inPoint;
                    broken.transform.rotation = (_cacheTransform.rotation);
                }

                Level.PlayAudioAtPoint(onBreakSound, Camera.main.transform.position);
                Level.PlayAudioAtPoint(onHitSound, inPoint);
            }

            Level.Despawn(_cacheTransform);
            return true;
        }
        else
        {
            if (tag != "Indicator")
            {
                Vector3 position = _cacheTransform.position;
                PoolNames.PoolManagerObj fx = Level.SpawnObj(onHitEffect, position, _cacheTransform.rotation);

                // Only an Actor on the hit transform itself counts here, while CheckForActorHit
                // searches the parents. The blood points from the hit toward the actor's pivot.
                Actor mortal = inTransform.GetComponent<Actor>();
                if (mortal != null && mortal.Data != null)
                {
                    Level.PlayFx(Level.FX.Blood, position, inNormal:inTransform.position - position);
                }
                else
                {
                    Level.PlayFx(Level.FX.BloodSpill, position, inNormal: Vector3.up);
                }
                

                Level.PlayAudioAtPoint(onHitSound, Camera.main.transform.position);
            }
            return false;
        }
    }

    // Fly along the shot's force, falling with gravity, until the arrow sticks or is put away.
    public System.Collections.IEnumerator Co_MoveInPowerDirection(Vector3 inForce)
    {
        Vector3 velocity = inForce;
        // Also stops if velocity becomes exactly zero, so a zero force never moves the arrow.
        while (isThrown && !isStuck && velocity != Vector3.zero)
        {
            // Velocity is updated before position. For example, force (0,0,20), gravity
            // (0,-9.81,0) and deltaTime 0.02 give velocity (0,-0.196,20) and a step of
            // (0,-0.0039,0.4).
            velocity += Physics.gravity * Time.deltaTime;
            _cacheTransform.position += velocity * Time.deltaTime;
            _cacheTransform.rotation = Quaternion.LookRotation(velocity);
            yield return null;
        }
    }

    // A stuck arrow stays for despawnAfterHitTime seconds.
    public System.Collections.IEnumerator Co_DisableAfterSeconds()
    {
        yield return new WaitForSeconds(despawnAfterHitTime);
        // this != null uses Unity's destroyed-object check. A projectile reset to not stuck in the
        // meantime is left alone.
        if (this != null && isStuck)
            Level.Despawn(_cacheTransform);
    }

    public System.Collections.IEnumerator Co_DelayDisableAfterSeconds()
    {
        // Waits one frame before the timer starts.
        yield return null;
        yield return Co_DisableAfterSeconds();
    }

    // A new day clears the arrows left stuck in the world.
    public void DayNightCycle_DayChanged()
    {
        // Max keeps the timer above 0 even when despawnAfterHitTime is 0, so Update still counts
        // it down and destroys the arrow after one frame.
        if (isStuck)
            _despawnTimer = Mathf.Max(despawnAfterHitTime, Time.deltaTime);
    }

    // The parts hidden in the quiver show only out of the inventory.
    public void OnInventoryChange()
    {
        // Null data counts as out of the inventory, so the parts are shown.
        bool inInventory = _data != null && _data.CurrentLocation == ObjectData.Location.Inventory;
        foreach (var go in hideInQuiver)
            go.SetActive(!inInventory);
    }

    // The flight trail follows the gameplay UI being shown.
    public void GameplayUIToggle()
    {
        // Flips the trail on every message rather than reading the UI state. It stays in step only
        // if both start shown or both start hidden.
        if (_trail != null)
            _trail.gameObject.SetActive(!_trail.gameObject.activeSelf);
    }

    // The deforming mesh the arrow followed was reset: the arrow stops following it.
    public void DeformReset()
    {
        _isFollowingDeform = false;
        _deformCol = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DespawnProjectile()
    {
        // Below 1 second, 0 included, no timed despawn is started here.
        if (despawnAfterHitTime >= 1)
        {
            Level.Instance.StartCoroutine(Co_DisableAfterSeconds());
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DelayDespawnProjectile()
    {
        Level.Instance.StartCoroutine(Co_DelayDisableAfterSeconds());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CheckForTriggerByArrowHit(Transform inTransform)
    {
        // Reference match against the transforms recorded in
        // _allowStickToAnythingHitTriggerByArrows.
        foreach (var hitTransform in _allowStickToAnythingHitTriggerByArrows)
        {
            if (inTransform == hitTransform)
            {
                return true;
            }
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ParentTriggerEnter(TriggerParent inParent, Transform inTrigger)
    {
        if (inParent != null)
        {
            inParent.TriggerEnter(_cacheBoxCollider, inTrigger);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CheckForActorHit(Transform inTransform, Vector3 inPoint, Vector3 inNormal, Collider inCollider, Vector3 inVelocity, out bool despawnProjectile)
    {
        despawnProjectile = false;

        foreach (Collider excluded in _excludedColliders)
        {
            if (excluded != null && excluded.transform == inTransform)
                return false;
        }

        Actor actor = inTransform.GetComponentInParent<Actor>();
        if (actor == null || actor == ownerIdentity || (actor is Player && !_playerAsTarget && !_targetAll))
            return false;

        // Damage goes in as a negative value. The hit direction is the rotation of the velocity,
        // or zero angles when the velocity is zero.
        actor.AffectHealth(-_arrowDamage, inPoint, inVelocity != Vector3.zero ? Quaternion.LookRotation(inVelocity).eulerAngles : Vector3.zero, inTransform, Actor.OnHitType.Arrow);
        _tempResult = true;
        return _tempResult;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (_despawnTimer > 0)
        {
            _despawnTimer -= Time.deltaTime;
            if (_despawnTimer <= 0)
            {
                // On expiry the arrow is reset and its root is destroyed, not returned to a pool.
                NockArrow();
                Destroy(_cacheTransform.gameObject);
            }
        }



        if (_shoot)
        {
            // No movement since the last frame means there is nothing to sweep.
            if (_cacheTransform.position == _lastPosition)
            {
                return;
            }

            if (_bodyPart == null)
            {
                return;
            }

            foreach (Transform item in _bodyPart)
            {
                if (item == null)
                {
                    continue;
                }

                bool damaged = false;
                bool despawnArrow;

                //If this is not turned to trigger and the player is using the resource CLIP and if clip reference isn't null (which means the arrow isn't restocked)
                if (!allowStickToAnything && isThrown)
                {
                    // Sweeps the segment travelled since the last frame, so a fast arrow cannot
                    // pass through a body between frames.
                    Vector3 direction = _cacheTransform.position - _lastPosition;

                    RaycastHit[] hits = Physics.RaycastAll(_lastPosition, direction, direction.magnitude, hitLayers);

                    foreach (var hit in hits)
                    {
                        Projectile p = hit.transform.GetComponent<Projectile>();
                        if (p != null)
                        {
                            continue;
                        }

                        damaged = CheckForActorHit(hit.transform, hit.point, hit.normal, null, direction, out despawnArrow);
                        if (damaged)
                        {
                            ParentTriggerEnter(hit.transform.GetComponent<TriggerParent>(), _cacheTransform);
                            ProjectileHit(hit.transform, hit);
                        }

                        // Only the first hit that is not a projectile is checked.
                        break;
                    }

                    // The sweep does not depend on the body part, so it runs once per frame.
                    break;
                }
                else //If this arrow is a projectile or is turned to trigger, we will use onTriggerEnter check
                {
                    Vector3 velocity = _cacheAgent.physicalVelocity;
                    damaged = CheckForActorHit(item, _cacheBoxCollider.transform.position, _cacheBoxCollider.transform.up * -1, _cacheBoxCollider, velocity, out despawnArrow);
                }
            }
        }

        if (_cacheTransform.position != _lastPosition)
        {
            // Saved after the sweep so next frame's sweep starts here. OnEnterInRange also
            // restores this value.
            _lastPosition = _cacheAgent.transform.position;
        }
    }
}

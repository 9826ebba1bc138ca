/*
 * Tracks which collision areas the player's hand and feet touch, and reports this to listeners
 * through one multicast callback per trigger area. Collision code calls PlayerEnterTriangleIndex
 * with a mesh collision and triangle. A foot contact becomes the standing area: its index goes
 * into _enterIndex and its callbacks fire with the player. ExitCurrentMeshCollisionAreaFrame and
 * DisableCollisionArea fire those callbacks with null instead. Subscribers register by index or by
 * bvPlayerArea name, which relies on Awake having sized onTriggers first. Each frame Update writes
 * cold into the standing collision's hit info and deals timed damage to Player.Instance while any
 * area is entered.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.Serialization;
using NodeCanvas.Framework;
using Object = UnityEngine.Object;
using TalneRex;

public class AreaTriggerPlayer : MonoBehaviour
{
	#region Variables
	[Description("Usage", "We use this component with MeshCollision/DeformCollision and Collision Area to notify the behavior tree that player is on which collision areas.", 4)]
	
	[Tooltip("Which behavior tree we want to set the target transform.")]
	public Blackboard blackboardOwner;

	[Tooltip("Which trigger area we want to set variable in behavior tree. The array index is the trigger area index.")]
	public TriggerAreaInfo[] triggerAreas;

	[Tooltip("All MeshCollision/DeformCollision that belong to this. All of their triggerAreaName and cameraAreaName of collision area need to be the same.")]
	public MeshCollision[] meshCollisions;

	[Header("Damage/Stats"), Tooltip("The time between each attack to consider valid damage")]
	public float attackTimeGap;
	[Tooltip("How much damage does in each attack")]
	public float damageAmount;
	[Tooltip("If the player is in a damage area slow there movement by this amount, 1 is full deep snow walk.")]
	[Range(0f, 1f)]
	public float slowAmountInDamageArea;
	[Tooltip("Use this string ID and current player difficulty to get damageAmount")]
	public string damageDifficulty;
	
	[Tooltip("Add Cold damage if this is the player")]
	public float coldAmount;

	[Tooltip("What type of attack is this.")]
	public Actor.OnHitType damageType;
		
	[Tooltip("If set to false the Actor hit will not react with a OnHit animation")]
	public bool triggerOnHit = true;
	
	[Tooltip("An Sound to play when hit")]
	public PoolNames.MasterAudioSound hitEffectSound;
	
	[Tooltip("An Effect to play on the target when hit")]
	public PoolNames.PoolManagerObj hitEffect;
	
	/// <summary>
	/// Callbacks receive the Player when the player enters the area and null when the player leaves
	/// or the area is disabled.
	/// </summary>
	public delegate void OnTrigger(Player inPlayer);
    public CollisionArea _mainCollisionArea;
    /// <summary>
    /// One multicast delegate per trigger area, at the same index as triggerAreas; a slot is null
    /// until something registers.
    /// </summary>
    public OnTrigger[] onTriggers;
	/// <summary>
	/// The collision the feet stand on; its area is the one whose entry fires callbacks and
	/// receives cold.
	/// </summary>
	public MeshCollision _playerOnMeshCollision;
	public int _playerOnTriangleIndex;
	public MeshCollision _playerHandMeshCollision;
	public int _playerHandTriangleIndex;
	public MeshCollision _playerFootMeshCollision;
	public int _playerFootTriangleIndex;
	/// <summary>
	/// Trigger area indices the player is in. The hand path can add an index without checking, so
	/// duplicates are possible.
	/// </summary>
	public List<int> _enterIndex;
	/// <summary>
	/// Counts down only while damage applies; it keeps its value outside areas, so re-entering
	/// resumes the countdown.
	/// </summary>
	public float _damageTimer;
    public bool _playerSlowed;
	#endregion
	
	#region Awake etc.
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		// Sizing from triggerAreas keeps callback slots aligned with the area array. A missing
		// triggerAreas gives an empty array, so every registration then returns false.
		if (onTriggers == null)
			onTriggers = new OnTrigger[triggerAreas != null ? triggerAreas.Length : 0];
	}
	#endregion
	
    #region Init register/Unregister
    [MethodImpl(MethodImplOptions.NoInlining)]
	public int FindTriggerAreaIndex(string inName)
	{
		// Returns the first area whose bvPlayerArea equals the name exactly, or -1 for a null or
		// empty name or no match.
		if (string.IsNullOrEmpty(inName))
			return -1;
		for (int i = 0; i < triggerAreas.Length; ++i)
		{
			if (triggerAreas[i].bvPlayerArea == inName)
				return i;
		}
		return -1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool RegisterTriggerArea(OnTrigger inCallback, int inTriggerAreaIndex)
	{
		// The range check also rejects the -1 from a failed name lookup, so registering an unknown
		// name returns false instead of throwing.
		if (inTriggerAreaIndex < 0 || inTriggerAreaIndex >= onTriggers.Length)
			return false;
		// Delegate addition: registering the same callback twice makes it run twice and needs two
		// unregisters.
		onTriggers[inTriggerAreaIndex] += inCallback;
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool RegisterTriggerArea(OnTrigger inCallback, string inTriggerAreaName)
	{
		return RegisterTriggerArea(inCallback, FindTriggerAreaIndex(inTriggerAreaName));
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool UnregisterTriggerArea(OnTrigger inCallback, int inTriggerAreaIndex)
	{
		if (inTriggerAreaIndex < 0 || inTriggerAreaIndex >= onTriggers.Length)
			return false;
		onTriggers[inTriggerAreaIndex] -= inCallback;
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool UnregisterTriggerArea(OnTrigger inCallback, string inTriggerAreaName)
	{
		return UnregisterTriggerArea(inCallback, FindTriggerAreaIndex(inTriggerAreaName));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int FindCameraAreaIndex(string inName)
	{
		if (string.IsNullOrEmpty(inName))
			return -1;
		for (int i = 0; i < triggerAreas.Length; ++i)
		{
			if (triggerAreas[i].bvPlayerArea == inName)
				return i;
		}
		return -1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool RegisterCameraArea(OnTrigger inCallback, int inCameraAreaIndex)
	{
		// Camera callbacks share the onTriggers slots, so a camera and a trigger registration on
		// one index run on the same events.
		if (inCameraAreaIndex < 0 || inCameraAreaIndex >= onTriggers.Length)
			return false;
		onTriggers[inCameraAreaIndex] += inCallback;
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool RegisterCameraArea(OnTrigger inCallback, string inCameraAreaName)
	{
		return RegisterCameraArea(inCallback, FindCameraAreaIndex(inCameraAreaName));
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool UnregisterCameraArea(OnTrigger inCallback, int inCameraAreaIndex)
	{
		if (inCameraAreaIndex < 0 || inCameraAreaIndex >= onTriggers.Length)
			return false;
		onTriggers[inCameraAreaIndex] -= inCallback;
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool UnregisterCameraArea(OnTrigger inCallback, string inCameraAreaName)
	{
		return UnregisterCameraArea(inCallback, FindCameraAreaIndex(inCameraAreaName));
	}
    #endregion

    #region Disable mesh collider and caches
    [MethodImpl(MethodImplOptions.NoInlining)]
	public void DisableCollisionArea(MeshCollision inDisable)
	{
		// Turns off the area's outline, both glows, its component and the collider, then signals
		// the area's listeners with null as if the player had left. The area's triggerAreaIndex
		// must be in range of onTriggers.
		inDisable.collisionArea.outline.enabled = false;
        inDisable.collisionArea.glow.SetActive(false);
        inDisable.collisionArea.cGlow.SetActive(false);
        inDisable.collisionArea.enabled = false;
		inDisable._collider.enabled = false;
		if(onTriggers[inDisable.collisionArea.triggerAreaIndex] != null)
			onTriggers[inDisable.collisionArea.triggerAreaIndex](null);
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlayerEnterTriangleIndex(MeshCollision inMeshCollision, int inTriangleIndex, Player inPlayer, bool inHand)
	{
		// Set on every contact, hand or foot; Update acts only while this is a live object.
		_mainCollisionArea = inMeshCollision.collisionArea;
		if(inHand)
		{
			_playerHandMeshCollision = inMeshCollision;
			_playerHandTriangleIndex = inTriangleIndex;
			
            // A hand contact counts as being in the area only when no standing collision is
            // recorded, and it never fires callbacks itself.
            if (_playerOnMeshCollision == null)
                _enterIndex.Add(inMeshCollision.collisionArea.triggerAreaIndex);
            return;
		}

        // Feet contacts shift the previous foot record into the hand slot, and the old hand record
        // decides below whether the previous standing area is dropped.
        MeshCollision probablyLastStandingOnCollider = _playerHandMeshCollision;
		_playerHandMeshCollision = _playerFootMeshCollision;
		_playerHandTriangleIndex = _playerFootTriangleIndex;
		
		_playerFootMeshCollision = inMeshCollision;
		_playerFootTriangleIndex = inTriangleIndex;
		
        
		// Standing again on the same collision does nothing more, so callbacks and hit info fire
		// once per change of standing collision.
		if(_playerOnMeshCollision != inMeshCollision)
		{
            if (inMeshCollision.collisionArea.areas != null)
            {
                // Example: standing on area 0 with a hand record set, stepping onto area 1 removes
                // 0 from _enterIndex. Without a hand record, 0 stays and the list becomes [0, 1].
                if (probablyLastStandingOnCollider != null)
                {
                    if (_playerOnMeshCollision != null)
                    {
                        int index = _enterIndex.FindIndex(i => i == _playerOnMeshCollision.collisionArea.triggerAreaIndex);
                        if (index != -1)
                        {
                            _enterIndex.RemoveAt(index);
                        }

                    }
                }
                _playerOnMeshCollision = inMeshCollision;
                _playerOnTriangleIndex = inTriangleIndex;
                // The Contains check stops re-entry into an already listed area from firing
                // callbacks or hit info again.
                if (!_enterIndex.Contains(inMeshCollision.collisionArea.triggerAreaIndex))
                {
                    _enterIndex.Add(inMeshCollision.collisionArea.triggerAreaIndex);
                    if (onTriggers[inMeshCollision.collisionArea.triggerAreaIndex] != null)
                        onTriggers[inMeshCollision.collisionArea.triggerAreaIndex](inPlayer);

                    if (damageAmount > 0)
                    {
                        // The hit point is this component's position, not the contact triangle.
                        inMeshCollision.hitInfo.hitPoint = transform.position;
                        Actor.SetHitInfo(ref inMeshCollision.hitInfo, inMeshCollision.collisionArea.triggerName, string.Empty, Player.Instance.GetInstanceID(), name, (int)damageType, damageAmount, true, inMeshCollision.highlight);
                    }
                }
            }
		}
	}
	#endregion

	// The player left the mesh collision areas this frame: the areas entered hear it with no player.
	public void ExitCurrentMeshCollisionAreaFrame()
	{
		foreach (int index in _enterIndex)
		{
			// The bounds check tolerates indices added without validation, for example from hand
			// contacts.
			if (index >= 0 && index < onTriggers.Length && onTriggers[index] != null)
				onTriggers[index](null);
		}
		// Clearing lets the next foot contact on any area count as a fresh entry and fire its
		// callbacks again.
		_enterIndex.Clear();
		// Chained assignment resets standing, hand and foot records together.
		_playerOnMeshCollision = _playerHandMeshCollision = _playerFootMeshCollision = null;
	}

	// Tells every area the player is in that the player is there.
	public void e_TriggerAll(Player inPlayer)
	{
		// No deduplication, so an index listed twice calls its listeners twice.
		foreach (int index in _enterIndex)
		{
			if (index >= 0 && index < onTriggers.Length && onTriggers[index] != null)
				onTriggers[index](inPlayer);
		}
	}

    #region Collider on/off
    [MethodImpl(MethodImplOptions.NoInlining)]
	public void DisableAllColliders()
	{
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void EnableAllColliders()
	{
    }
	#endregion
	
	#region Movement
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
		// Unity object truthiness, so a destroyed area counts as absent.
		if(_mainCollisionArea)
		{
			if( _playerOnMeshCollision != null )
            {
				// Scaled by frame time, so the value is per frame: coldAmount 5 at a 0.02 s frame
				// writes 0.1.
				if(coldAmount > 0)
					_playerOnMeshCollision.hitInfo.detail12 = coldAmount * Time.deltaTime;
            }
		}
		
		if(_mainCollisionArea)
		{
			Profiler.BeginSample("AreaTriggerPlayer - strictMovementPath");
			
				if(_playerSlowed)
				{
					// The slow flag is cleared every frame while an area is set.
					_playerSlowed = false;
				}

			// damageAmount only gates damage here; the amount dealt comes from WorldGlobal when
			// damageDifficulty is set.
			if (damageAmount > 0 && _enterIndex.Count > 0)
			{
				_damageTimer -= Time.deltaTime;

				// With the timer starting at 0, the first frame inside an area deals damage, then
				// every attackTimeGap seconds: a gap of 1 gives hits at entry, about 1 s, about 2
				// s.
				if (_damageTimer < 0)
				{
					if (Player.Instance != null)
					{
						if (string.IsNullOrEmpty(damageDifficulty))
						{
							Player.Instance.TakeDamage(damageAmount, Player.Instance.transform.position, damageType, null, null, triggerOnHit, hitEffectSound, hitEffect);
						}
						else
						{
							float tryDamage = WorldGlobal.GetDamage(_mainCollisionArea.triggerName, damageDifficulty);
							Player.Instance.TakeDamage(tryDamage, Player.Instance.transform.position, damageType, null, null, triggerOnHit, hitEffectSound, hitEffect);
						}

						// Reset only when damage was actually dealt; with no Player.Instance the
						// timer stays below zero and damage fires on the first frame a player
						// exists.
						_damageTimer = attackTimeGap;
					}
				}
			}
			
			Profiler.EndSample();
		}
	}
	#endregion

	[System.Serializable]
	public class TriggerAreaInfo
	{
		public bool requireClimbNotWorking;
		[Tooltip("The target Behavior Tree Player Variable we want to set when player on that area or not.")]
		[FormerlySerializedAs("blackboardVariable")]
		public string bvPlayerArea;
	}
}

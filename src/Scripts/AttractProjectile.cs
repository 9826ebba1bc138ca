/*
 * Drives a pooled, Rigidbody-based projectile through launch, hit and removal. Launch makes the
 * body dynamic and can ignore collisions with the launcher's colliders and the terrain. The
 * trigger callbacks test the other collider (or its PlayerHazardCheck layer) against hitLayers and
 * call ProjectileHit. ProjectileHit runs Destroy, which spawns the death effect, fires
 * OnKilledSpawner and then calls DiffuseProjectile to spawn the diffuse effect and return the
 * object to the pool. OnDisable undoes the collision ignores and friction-caster registrations, so
 * a reused instance starts clean.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TalneRex.Data;
using UnityEngine;
using UnityEngine.Profiling;

[RequireComponent(typeof(Rigidbody))]
public class AttractProjectile : MonoBehaviour
{
    #region Variables
    [Tooltip("The initial laucn time")]
    public float            launchTime;

    public bool             useInstantLaunch;
    public bool             _instantLaunched;
		
    [Tooltip("Don't register OnTriggerEnter during launch")]
    public bool             ignoreAllCollisionDuringLaunch;
		
    [Tooltip("When this is enabled launch it")]
    public bool             launchOnEnable;

    [Tooltip("shoots the projectile using its coordinate system instead of world.")]
    public bool             useRelativeForce;

    [InspectorButton("Test", "TestLaunch", 100, false)]
    [Tooltip("What's the min continuous force during the launch time")]
    public Vector3          launchForceMin;
    [Tooltip("What's the max continuous force during the launch time")]
    public Vector3          launchForceMax;

    [Tooltip("The overal life time")]
    public float            lifeTime;
		
    [Tooltip("Do we want to change the drag over time")]
    public bool             useDragCurve;
    public AnimationCurve   dragCurve;
    
    [Tooltip("What's the player attract triiger")]
    public TriggerPlayer attractTrigger;

    [Tooltip("How fast we want to move toward to player")]
    public float            attractForce;
		
    [Tooltip("If true the spore will change speeds while the player is on a deformable mesh")]
    public bool changeAttractSpeedWhilePlayerOnDeform;
		
    [Tooltip("Only used if attract using player on velocity is true.")]
    public float attractForceChangeTime;
    
    [Tooltip("Only used if attract using player on velocity is true.")]
    public float whileOnAttractForce;

    public float _currentAttractForceChangeTime;

    public Vector3 attractRandomMin;
    public Vector3 attractRandomMax;
    public Vector3 _attractRandom;

    public float updateAttractForceTime;
    public float _currentAttractForceTime;

    [Tooltip("The hit layer makes this explode. This require a trigger component")]
    public LayerMask        hitLayers;

    [Header("Hover")]
    public bool             useHoverEvenWhileAttract;
    [Tooltip("The hover frequency. The bigger number mean this will zigzag more")]
    public float hoverFrequency;
    [Tooltip("The hover move left and right speed.")]
    public float hoverXScale;
    [Tooltip("The hover move up and down speed")]
    public float hoverYScale;

    [Header("Stick to Surface")]
    [Tooltip("OnTriggerEnter stick to surface of object")]
    public bool stickToSurface;
    public bool stickToSurfaceSameHeight;
	
    [Tooltip("When the object the spore is attempting to hit can be horizontal or vertical, use this. It's a slightly more expensive way to attach.")]
    public bool sphereCastToFindSurface;
    public float sphereCastRadius;
    public float sphereCastDistance;

    [Tooltip("How far from the surface of deform will this stick.")]
    public float stickToSurfaceOffset;
    [Tooltip("How long after sticking to the surface does this explode")]
    public float lifetimeAfterStickToSurface;

    public PoolNames.MasterAudioSound onAttachSound;
    public ParticleSystem onlyPlayOnAttach;

    public ParticleSystem glowParticleSystem;
    public Light        glowLight;
    public float        _lightStartIntensity;
    public AnimationCurve stickToSurfaceLightPulseBeforeBurst;

    public float        stickToSurfaceWarningSoundTime;
    public PoolNames.MasterAudioSound warningSound;
    public bool         _warningSoundPlayed;
	
    [Header("Explosions")]
    public PoolNames.PoolManagerObj explosion;
    public PoolNames.PoolManagerObj deathExplosion;
    public PoolNames.PoolManagerObj explosionDiffuse;

    public SpawnPlacementController OnKilledSpawner;
    #endregion

    #region Var access

    /// <summary>
    /// Triggers are ignored while _ignoreAllCollisionCurrentTime is below this value. Setting it
    /// restarts that window at zero.
    /// </summary>
    public float IgnoreAllCollisionTime
    {

    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
        return _ignoreAllCollisionTime;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    set
        {
            _ignoreAllCollisionTime = value;
            _ignoreAllCollisionCurrentTime = 0;
        }
    }

    /// <summary>
    /// Uses Unity's object truthiness to check the cached Rigidbody and fetches it with
    /// GetComponent the first time it is missing.
    /// </summary>
    public Rigidbody CacheRigidbody => _cacheRigidbody ? _cacheRigidbody : (_cacheRigidbody = GetComponent<Rigidbody>());

    public float _ignoreAllCollisionCurrentTime;
    public float _ignoreAllCollisionTime;

    //Cache for monobehaviour components
    public Transform _cacheForm;
    public Rigidbody _cacheRigidbody;
    public Collider _cacheCollider;

    public float _currentLifeTime;
    public float _currentStuckTime;

    public List<Collider> _initialIgnore;

    public Actor _actor;

    public Vector3 _launchForce;

    public bool _allCollisionIgnore;

    public DeformCollision _deformCol;
    public int _triIndex;
    public Vector3 _baryCentricCoo;

    public bool _isStuck;

    public Collider _castAgainCollider;
    #endregion

    #region Awake
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _cacheForm = transform;
        _cacheRigidbody = GetComponent<Rigidbody>();
        _cacheCollider = GetComponent<Collider>();

        // If the object has no collider, a hidden SphereCollider is added so the trigger callbacks
        // and the collision-ignore calls always have a collider to work with.
        if (_cacheCollider == null)
        {
            _cacheCollider = gameObject.AddComponent<SphereCollider>();
            if (_cacheCollider)
            {
                _cacheCollider.hideFlags = HideFlags.HideInInspector;
            }
        }
		
        _actor = GetComponentInChildren<Actor>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        // Runs when the pooled object is despawned. It restores every ignored collision and
        // registration before the instance can be reused.
        ClearIgnoreCollider();

        DetachFromCollision();

        _actor.hitCallback = null;
    }
    #endregion

    #region Attach functions
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DetachFromCollision()
    {
        // Without a collider there is nothing registered to undo.
        if (!_cacheCollider)
            return;

        // Reverses the terrain ignore and friction-caster registration that Launch adds, and also
        // drops the collider from the pre-collider list.
        Physics.IgnoreCollision(_cacheCollider, BlockMain.Inst.terrain.terrainCollider, false);
        BlockMain.Inst.terrain.frictionCasterMono.frictionCasters.Remove(_cacheCollider);
        WorldGlobal.preColliderCenter.preColliders.Remove(_cacheCollider);

        // Only set while attached to a deformable surface. It is cleared here so the next use does
        // not restore collisions against a stale surface.
        if (_deformCol)
        {
            Physics.IgnoreCollision(_cacheCollider, _deformCol.constantCollider, false);
            _deformCol.frictionCasterMono.frictionCasters.Remove(_cacheCollider);

            _deformCol = null;
        }
    }
	
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DiffuseProjectile()
    {
        // The diffuse effect spawns only when a pool is configured. The despawn that follows runs
        // in every case, so calling this always removes the projectile.
        if(explosionDiffuse.pool != PoolNames.PoolManagerPoolNames.NoPool)
        {
            var asset = WorldGlobal.spawnManager.GetPool(explosionDiffuse.pool, explosionDiffuse.transform, explosionDiffuse.initSpawnCount);
            if (asset)
            {
                var ins = asset.Spawn(_cacheForm.position, Quaternion.identity);
                if (ins)
                {
                    ins.GetComponent<ParticleAutoDespawn>().Play();
                }
            }
        }

        //Deactivate after effect
        WorldGlobal.spawnManager.DeSpawn(gameObject);
    }
    #endregion

    #region Update until launch
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    public void OnEnable()
    {
        // Pooled instances relaunch on every enable with no ignore list.
        if (launchOnEnable)
        {
            TestLaunch();
        }
    }
    #endregion

    #region Raycast checks
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TestForCollider(Collider inCollider, int inHitCount, RaycastHit[] inRaycastHits, out RaycastHit outHit)
	{
		// Scans only the first inHitCount entries, as filled by a non-alloc cast. For example,
		// with a count of 3 and the collider at index 1, it returns that hit and true. If nothing
		// matches, it returns a default RaycastHit and false.
		for(int i = 0; i < inHitCount; ++i )
		{
			if(inRaycastHits[i].collider == inCollider)
			{
				outHit = inRaycastHits[i];
				return true;
			}
		}
		outHit = new RaycastHit();
		return false;
	}

    #endregion

    #region Exit check
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    public void OnTriggerExit(Collider inOther)
    {
        // Exiting a hit-layer trigger also counts as a hit, outside the ignore window. Unlike
        // OnTriggerEnter, this does not check whether the component is enabled.
        if (_ignoreAllCollisionCurrentTime < _ignoreAllCollisionTime)
            return;

        PlayerHazardCheck phc = inOther.GetComponent<PlayerHazardCheck>();

        // OR-ing the layer bit into the mask leaves the mask unchanged only when the bit is
        // already set. For example, with mask 0b1000, layer 3 matches and layer 4 (0b11000) does
        // not. The second test checks the player layer reported by a PlayerHazardCheck.
        if (hitLayers == (hitLayers | (1 << inOther.gameObject.layer)) || (phc != null && hitLayers == (hitLayers | (1 << phc.PlayerLayer))))
        {
            ProjectileHit(inOther.transform, new RaycastHit());
        }
    }
    #endregion

    #region Collision
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    public void OnTriggerEnter(Collider inOther)
    {
        // Disabled components and the post-launch ignore window both suppress hits.
        if (!enabled || _ignoreAllCollisionCurrentTime < _ignoreAllCollisionTime)
            return;

        PlayerHazardCheck phc = inOther.GetComponent<PlayerHazardCheck>();

        if (hitLayers == (hitLayers | (1 << inOther.gameObject.layer)) || (phc != null && hitLayers == (hitLayers | (1 << phc.PlayerLayer))))
        {
            // The hazard check runs before the hit, so the player side reacts before the
            // projectile is despawned.
            if (phc != null)
                phc.PlayerHitCheck(inOther);

            ProjectileHit(inOther.transform, new RaycastHit());
        }
    }
    #endregion

    #region Once hit something
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    public void ProjectileHit(Transform trans, RaycastHit hitInfo)
    {
        // Both trigger callbacks pass an empty RaycastHit whose collider is null. With
        // stickToSurface on, those trigger hits therefore return here and do nothing.
        if (stickToSurface && hitInfo.collider == null)
            return;

        // Destroy despawns the object through DiffuseProjectile. The lines after it only reset
        // state on the pooled instance: kinematic stops physics until the next Launch.
        Destroy();
        _cacheRigidbody.isKinematic = true;

        _isStuck = false;
    }
    #endregion

    #region Reset the position only after Update to fix it's position
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    public void PostLateUpdate()
    {
	}
	#endregion
	
	#region Task
	[MethodImpl(MethodImplOptions.NoInlining)]
	
	public void Destroy()
	{
        if (deathExplosion.pool != PoolNames.PoolManagerPoolNames.NoPool)
        {
	        var spawner = WorldGlobal.spawnManager.GetPool(deathExplosion.pool, deathExplosion.transform, deathExplosion.initSpawnCount);
	        if (spawner)
	        {
		        var ins = spawner.Spawn(_cacheForm.position, Quaternion.identity);
		        if (ins)
		        {
			        ins.GetComponent<ParticleAutoDespawn>().Play();
		        }
	        }
        }

        if (OnKilledSpawner != null)
        {
            OnKilledSpawner.gameObject.SetActive(true);
            OnKilledSpawner.Spawn();
        }

        DiffuseProjectile();
	}
	#endregion

	[MethodImpl(MethodImplOptions.NoInlining)]
	
	public void OnFixedUpdate()
	{
		if(attractTrigger != null && _cacheRigidbody.isKinematic == false)
		{
            Profiler.BeginSample("Player Attract check, Trigger attract");
			Profiler.EndSample();
		}
	}
	
	#region Launch function
	[MethodImpl(MethodImplOptions.NoInlining)]
    public void TestLaunch()
    {
        // Launching with null skips all collision ignores.
        Launch(null);
    }
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Launch(Collider[] inInitialIgnore)
	{
		// An inactive projectile cannot fly, so it goes straight through the destroy path and back
		// to the pool.
		if(gameObject.activeInHierarchy == false)
		{
			Destroy();
			return;
		}

        // The terrain ignore and friction-caster registration are added only when an ignore list
        // is supplied. DetachFromCollision reverses both.
        if (inInitialIgnore != null && inInitialIgnore.Length > 0)
        {
            for (int i = 0; i < inInitialIgnore.Length; i++)
            {
                Physics.IgnoreCollision(_cacheCollider, inInitialIgnore[i], true);
            }
            
            Physics.IgnoreCollision(_cacheCollider, BlockMain.Inst.terrain.terrainCollider, true);
            BlockMain.Inst.terrain.frictionCasterMono.frictionCasters.Add(_cacheCollider);
        }

        // Making the body dynamic starts the flight. The lifetime restarts at zero and the
        // instant-launch flag records that a launch happened.
        _cacheRigidbody.isKinematic = false;

        _currentLifeTime = 0;
        _allCollisionIgnore = false;
        _instantLaunched = true;
    }
    #endregion

    #region Ignore Collider After Launch

    [MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearIgnoreCollider()
	{
		//Ignore collision with the initial ignore collider list, for instance the source of where this is being launched from
		if(_initialIgnore != null && _initialIgnore.Count > 0)
		{
			// Looks for a ParticleSystem on the first ignored collider's parents, then its
			// children, and clears it if emission is enabled.
			var tempParticle = _initialIgnore[0].GetComponentInParent<ParticleSystem>();
			if (tempParticle == null)
				tempParticle = _initialIgnore[0].GetComponentInChildren<ParticleSystem>();
			if( tempParticle != null && tempParticle.emission.enabled )
				tempParticle.Clear();
		
			// Restores collisions with every stored collider, then nulls the list so repeated
			// calls do nothing.
			for(int i = 0; i < _initialIgnore.Count; ++i)
			{
				Physics.IgnoreCollision(_cacheCollider, _initialIgnore[i], false);
			}
			_initialIgnore = null;
		}
	}
	#endregion
}

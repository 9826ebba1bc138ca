/*
 * A pooled projectile that, while enabled, steers toward the player with a random offset and an
 * optional velocity lead, then stops steering once close enough and flies straight on. Each frame
 * Update moves it and checks the flight time limit. When the physics manager is absent, Update
 * also casts a ray from the last position to the current one. Otherwise OnEnable registers the
 * projectile with the manager, and GetCommands and FinishRaycast are there for it. A hit damages
 * any Actor above the collider, adds cold to a player, and ends in Despawn. OnEnable resets all
 * per-flight state, because a pooled instance is reused.
 */
using System;
using PoolNames;
using DarkTonic.MasterAudio;
using System.Runtime.CompilerServices;
using UnityEngine;

public class TargetedProjectile : MonoBehaviour
{
    // Tools ---------

    public string sceneReference;

    // Tracking Params ---------

    public float randomRadius;
    public bool leadPlayer;
    /// <summary>
    /// Each frame a fresh multiplier is picked from this range and applied to the player's
    /// velocity. Negative values aim behind the player.
    /// </summary>
    [Range(-2, 2)]
    public float leadAmountMax;
    [Range(-2, 2)]
    public float leadAmountMin;
    public float moveSpeed;
    /// <summary>
    /// The speed ramps up only when this is above moveSpeed. The rate is set so the ramp takes one
    /// second: with moveSpeed 10 and max 20, the step is 10*dt, reaching 20 after 1 s.
    /// </summary>
    public float moveSpeedMax;
    /// <summary>
    /// Once the projectile is within this distance of its aim point, tracking stops for the rest of
    /// the flight.
    /// </summary>
    public float stopTrackingDistance;

    /// <summary>
    /// Intensity is lightFullIntensity * InverseLerp(lightStartDistance, lightFullDistance, d).
    /// With start 20, full 5 and d 12.5, that gives (12.5-20)/(5-20) = 0.5, so half intensity.
    /// </summary>
    public float lightFullIntensity;
    public float lightStartDistance;
    public float lightFullDistance;
    public float lightHeightFromSurface;

    public Light pointLight;
    public ParticleSystem steamParticle;

    public PoolManagerPoolNames pool;

    public LayerMask hitLayers;
    public LayerMask pointLightMarkerHitLayers;
    public QueryTriggerInteraction triggerInteraction;
    public bool ignoreDeform;
    public Rigidbody rb;
	public bool faceMovementDirection = true;
    public float depth;
    public float damage;
    public float coldDamage;
    [Tooltip("If the projectile is flying for longer than this it will auto destroy")]
    public float killTime;
    /// <summary>
    /// Reset in OnEnable. If killTime is zero or negative, the time limit is off.
    /// </summary>
    public float _killTimer;
    public bool destroy = false;
    public MasterAudioSound onFireSound;
    public MasterAudioSound flyLoopSound;
    public PlaySoundResult _flyLoopSoundResult;
    public MasterAudioSound onHitSound;
    public bool spawnOnHit;
    public PoolManagerObj spawnObj;
    /// <summary>
    /// Chosen once per flight, inside a sphere of randomRadius, so shots spread around the target.
    /// </summary>
    public Vector3 _offsetFromTarget;
    /// <summary>
    /// Start of the segment ray. UpdateCommand moves it to the current position after each cast.
    /// </summary>
    public Vector3 _lastPosition;
    public bool _firstRun;
    public bool _stopTracking;
    public Transform _target;
    public float _moveSpeed;
    public Player _player;
    public Vector3 _hitPoint;
    public Vector3 _targetPosition;
    public Ray _ray;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        // Keeps an assigned body; otherwise takes the one on this object.
        if (rb == null)
            rb = GetComponent<Rigidbody>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        destroy = false;
        _killTimer = 0f;
        _firstRun = true;
        _stopTracking = false;
        _moveSpeed = moveSpeed;
        _lastPosition = transform.position;
        _player = Player.Instance;
        _target = _player != null ? _player.transform : null;
        _offsetFromTarget = UnityEngine.Random.insideUnitSphere * randomRadius;
        // Paired with Unregister in OnDisable, so a pooled instance is never registered twice.
        if (TalneRex.Manager.PhysicsManager.Available)
            TalneRex.Manager.PhysicsManager.Inst.Register(this);
        Fire();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        if (TalneRex.Manager.PhysicsManager.Available)
            TalneRex.Manager.PhysicsManager.Inst.Unregister(this);
        // Stops the looping fly sound, so a despawned instance goes silent.
        if (_flyLoopSoundResult != null && _flyLoopSoundResult.ActingVariation != null)
            _flyLoopSoundResult.ActingVariation.Stop();
        _flyLoopSoundResult = null;
    }

    // Hit something: sound and effect at the hit point, then gone.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Despawn(Vector3 hitpoint)
    {
        _hitPoint = hitpoint;
        if (onHitSound != null)
            onHitSound.Play(transform);
        if (spawnOnHit && spawnObj != null && spawnObj.transform != null)
            Instantiate(spawnObj.transform, hitpoint, Quaternion.identity);
        QuietDespawn();
    }

    // Gone without a hit: back to its pool, or switched off.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void QuietDespawn()
    {
        // Set first, so Update and UpdateCommand ignore this instance until OnEnable clears the
        // flag.
        destroy = true;
        if (rb != null && !rb.isKinematic)
            rb.velocity = Vector3.zero;
        PathologicalGames.SpawnPool spawnPool;
        // If no pool has this name, or the pool did not spawn this instance, the object is just
        // deactivated.
        if (PathologicalGames.PoolManager.Pools.TryGetValue(pool.ToString(), out spawnPool) && spawnPool.IsSpawned(transform))
            spawnPool.Despawn(transform);
        else
            gameObject.SetActive(false);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Fire()
    {
        if (onFireSound != null)
            onFireSound.Play(transform);
        if (flyLoopSound != null)
            _flyLoopSoundResult = flyLoopSound.Play(transform);
        if (steamParticle != null)
            steamParticle.Play();
    }

    // The ray from where the projectile was to where it is now.
    public RaycastCommand GetCommands(RaycastCommand inRecycled = default)
    {
        Vector3 delta = transform.position - _lastPosition;
        inRecycled.from = _lastPosition;
        // When the projectile has not moved, any direction will do, because distance is then 0 and
        // UpdateCommand treats that as no hit.
        inRecycled.direction = delta.sqrMagnitude > 0f ? delta.normalized : transform.forward;
        inRecycled.distance = delta.magnitude;
        inRecycled.layerMask = hitLayers;
        inRecycled.maxHits = 1;
        return inRecycled;
    }

    public void FinishRaycast(RaycastCommand inRaycastCommand)
    {
        UpdateCommand(inRaycastCommand);
    }

    // Casts the command's ray; on a hit the projectile damages what it hit and despawns.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool UpdateCommand(RaycastCommand inRaycastCommand)
    {
        if (destroy)
            return false;
        _ray = new Ray(inRaycastCommand.from, inRaycastCommand.direction);
        RaycastHit hit = default;
        // A zero-length segment is skipped without casting.
        bool result = inRaycastCommand.distance > 0f && Physics.Raycast(_ray, out hit, inRaycastCommand.distance, inRaycastCommand.layerMask, triggerInteraction);
        // Updated even on a miss, so the next segment starts where this one ended.
        _lastPosition = transform.position;
        if (!result)
            return false;
        Actor actor = hit.collider.GetComponentInParent<Actor>();
        if (actor != null)
        {
            // Damage is passed as a negative health change. The rotation comes from the ray
            // direction.
            actor.AffectHealth(-damage, hit.point, Quaternion.LookRotation(_ray.direction).eulerAngles, hit.collider.transform, Actor.OnHitType.Blunt);
            if (actor is Player player && coldDamage != 0f)
                player.stats.Cold += coldDamage;
        }
        // The hit effect is placed depth units past the surface, along the ray.
        Despawn(hit.point + _ray.direction * depth);
        return true;
    }

    // Steers toward the target (with some spread and lead) until close, then flies straight on.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (destroy)
            return;
        float dt = Time.deltaTime;
        _killTimer += dt;
        if (killTime > 0f && _killTimer > killTime)
        {
            QuietDespawn();
            return;
        }

        if (_firstRun)
        {
            _firstRun = false;
            // With no target, the aim point stays one unit ahead of the spawn pose.
            _targetPosition = transform.position + transform.forward;
        }
        if (!_stopTracking && _target != null)
        {
            // Recomputed every frame while tracking. After tracking stops, _targetPosition stays
            // frozen, and the light distance below is measured to that frozen point.
            _targetPosition = _target.position + _offsetFromTarget;
            Rigidbody targetBody = _player != null ? _player.state.Rigidbody : null;
            if (leadPlayer && targetBody != null)
            {
                Vector3 lead = targetBody.velocity * UnityEngine.Random.Range(leadAmountMin, leadAmountMax);
                // Lead is horizontal only.
                lead.y = 0f;
                _targetPosition += lead;
            }
            if (Vector3.Distance(transform.position, _targetPosition) <= stopTrackingDistance)
                _stopTracking = true;
        }

        // After tracking stops, the projectile keeps its current facing.
        Vector3 direction = _stopTracking ? transform.forward : _targetPosition - transform.position;
        if (direction.sqrMagnitude > 0f)
            direction.Normalize();
        else
            direction = transform.forward;
        if (moveSpeedMax > moveSpeed)
            _moveSpeed = Mathf.MoveTowards(_moveSpeed, moveSpeedMax, (moveSpeedMax - moveSpeed) * dt);
        if (faceMovementDirection)
            transform.rotation = Quaternion.LookRotation(direction);

        // A non-kinematic body is moved by physics through its velocity. Otherwise the transform
        // is moved directly.
        if (rb != null && !rb.isKinematic)
            rb.velocity = direction * _moveSpeed;
        else
            transform.position += direction * _moveSpeed * dt;

        if (pointLight != null)
        {
            float d = Vector3.Distance(transform.position, _targetPosition);
            pointLight.intensity = lightFullIntensity * Mathf.InverseLerp(lightStartDistance, lightFullDistance, d);
        }

        // Without the physics manager batching the rays, the projectile casts its own.
        if (!TalneRex.Manager.PhysicsManager.Available)
            UpdateCommand(GetCommands());
    }
}

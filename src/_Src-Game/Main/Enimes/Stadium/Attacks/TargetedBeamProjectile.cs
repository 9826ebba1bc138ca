/*
 * Fires a beam at a target, by default the player, in two phases split by _shot. While aiming, the
 * aim point moves toward the target with a speed and wobble rolled fresh on each enable. The beam
 * and spotlight are sized to whatever the aim cast hits, and a pre-shot effect plays shortly
 * before release. After Shoot, the projectile flies to the locked point, casting along each
 * frame's step. It explodes on contact, on arrival or when a self-destruct timer ends, and then
 * despawns after a delay. OnEnable resets all run state so a pooled instance can be reused, and
 * PerformUpdate runs from Update, or from OnPostLateUpdate when usePostLateUpdate is set.
 */
using System;
using System.Collections.Generic;
using PoolNames;
using TPCamera;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

using Random = UnityEngine.Random;
    
public class TargetedBeamProjectile : MonoBehaviour
{
    // Props ---------

    public string sceneReference;
    /// <summary>
    /// When true, OnEnable replaces _target with the Player.Instance transform; otherwise _target
    /// keeps whatever was assigned before enabling.
    /// </summary>
    public bool targetIsPlayer;
    public bool usePostLateUpdate;
    /// <summary>
    /// Used by both the aim cast and the per-frame flight cast, each with triggerInteraction.
    /// </summary>
    public LayerMask hitLayers;
    public bool useSpherecastForAim;
    public float spherecastAimRadius;
    public QueryTriggerInteraction triggerInteraction;
    public bool ignoreDeform;

    [Header("Tracking")]
    [Tooltip("Use the players velocity in the x and z directions to lead the aim.")]
    public bool leadPlayer;
    [Tooltip("Lead amount, 0 will drop where the player is, 2 is twice the velcity of the player in front.")]
    [Range(0, 2)] public float leadAmount;
    /// <summary>
    /// Seconds of aiming before the shot. The shot fires once this has passed and
    /// trackingWaitAfterTrackTime has also passed.
    /// </summary>
    public float trackingTime = 1;
    //Set this higher to give the player time to make corrections after the shot starts
    public float trackingWaitAfterTrackTime;
    /// <summary>
    /// Each enable rolls a value between this and trackingSpeedMax. If the max is lower, Mathf.Max
    /// makes the roll equal this value. A speed of 0 or less snaps the aim straight to the target.
    /// </summary>
    public float trackingSpeed;
    public float trackingSpeedMax;
    /// <summary>
    /// The wobble speed and the X and Y scales are each rolled the same way as the tracking speed.
    /// </summary>
    public float trackWobbleSpeed;
    public float trackWobbleSpeedMax;
    public float trackWobbleXScale;
    public float trackWobbleXScaleMax;
    public float trackWobbleYScale;
    public float trackWobbleYScaleMax;
    /// <summary>
    /// Added to the target's y. The default of -0.5 aims half a unit below the target's pivot.
    /// </summary>
    public float heightOffset = -0.5f;

    /// <summary>
    /// Seconds after Shoot during which the aim keeps tracking and drags the projectile's
    /// destination along with it.
    /// </summary>
    public float continueTrackingAfterShotTime;

    [Tooltip("If true an attachpoint will be used to follow the object that is being shot.")]
    public bool useAttachPoint;
    public LayerMask followLayers;
    [Tooltip("If the player is climbing/pendulum/climb stab, then the shot will offset from target by this amount")]
    public Vector3 missWhenClimbOffset;
    public string[] ignoreFollowTags = { "Fish" };

    // Caches ---------

    public AttachPoint _following;
    public float _continueTrackingAfterShotCurTime;
    public float _trackingSpeed;
    public float _trackWobbleSpeed;
    public float _trackWobbleXScale;
    public float _trackWobbleYScale;

    // Beam / Visuals ---------

    public bool useAdjustableBeam;
    public Transform adjustableBeam;
    [Tooltip("How long is the beam at a z scale of 1")]
    public float lengthDistance;
    public Transform spotLight;
    public float spotLightDistanceFromEnd;
    [Tooltip("Max length of the raycast for the beam, should match max distnace the thing can shoot.")]
    public float maxBeamDistance;

    // ------- 

    public bool isEnergyShot;

    [Header("Pre-Shot")]
    [Tooltip("This needs to be less than tracking time, this effect will play before the projectile is shot.")]
    public float preShotTime;
    public PoolManagerObj preShotEffect;
    public Transform _preShotEffect;
    public ParticleSystem steamParticle;

    [Header("Shot")]
    public Transform projectile;
    public float shootSpeed;
    [Tooltip("If ShotTime is greater than zero, ShootSpeed will be ignored and the shots will always take a certain amount of time to reach their target.")]
    public float shotTime;
    [Tooltip("Use this string ID and current player difficulty to get shotSpeed")]
    public string shootSpeedDifficulty;
    /// <summary>
    /// At 0 or less, no self-destruct timer is started.
    /// </summary>
    public float selfDestructTime;
    public bool performSphereCast;
    public float sphereCastRadius;
    public float despawnAfterExplodeTime;
    public PoolManagerObj shotEffect;
    public ThirdPersonCameraController shakeCamera;
    /// <summary>
    /// Switched off in Shoot and back on in OnEnable.
    /// </summary>
    public GameObject[] hideOnShot;
    public FadeMaterialFloat[] fadeReverseOnShot;
    /// <summary>
    /// Switched off in Explode and back on in OnEnable.
    /// </summary>
    public GameObject[] hideOnExplode;

    [Header("Explosion")]
    public PoolManagerObj explosion;
    /// <summary>
    /// selfExplosion is used when the timer runs out, and explosion is used for hits and arrival.
    /// </summary>
    public PoolManagerObj selfExplosion;

    // Caches ---------

    public bool _shot;
    /// <summary>
    /// Set once by Explode. It makes later Explode calls no-ops and stops PerformUpdate until the
    /// next enable.
    /// </summary>
    public bool _exploded;

    // Not Params ---------

    public Transform _target;
    public Player _player;
    /// <summary>
    /// _currentPosition is the live aim point. _finalPosition is the projectile's destination: it
    /// is copied from the aim point during after-shot tracking and otherwise set by Shoot.
    /// </summary>
    public Vector3 _currentPosition;
    public Vector3 _finalPosition;
    public float _currentTrackingTime;
    public float _currentWaitAfterTrackingTime;
    public bool _preShot = false;
    /// <summary>
    /// Seconds of flight so far.
    /// </summary>
    public float _shotTime;

    /// <summary>
    /// The projectile's original parent, recorded in Awake before Shoot can detach it, and used to
    /// put the projectile back later.
    /// </summary>
    public Transform _cacheParent;
    /// <summary>
    /// The start point of each frame's flight cast.
    /// </summary>
    public Vector3 _projectileLastPosition;
    public RaycastHit _hitInfo;

    /// <summary>
    /// Holds the last flight cast result; it is set to default when the step was zero length.
    /// </summary>
    public RaycastHit _hitInfoAfterShot;

    public DeformCollision _deformCollision;

    // --------

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _cacheParent = projectile != null ? projectile.parent : null;
    }

    // Each shot starts over: aim where the target is, with this shot's own tracking speed and wobble.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // Clears every flag and timer so a reused pooled instance starts aiming from scratch.
        _shot = _exploded = _preShot = false;
        _currentTrackingTime = _currentWaitAfterTrackingTime = _shotTime = _continueTrackingAfterShotCurTime = 0f;
        _trackingSpeed = Random.Range(trackingSpeed, Mathf.Max(trackingSpeed, trackingSpeedMax));
        _trackWobbleSpeed = Random.Range(trackWobbleSpeed, Mathf.Max(trackWobbleSpeed, trackWobbleSpeedMax));
        _trackWobbleXScale = Random.Range(trackWobbleXScale, Mathf.Max(trackWobbleXScale, trackWobbleXScaleMax));
        _trackWobbleYScale = Random.Range(trackWobbleYScale, Mathf.Max(trackWobbleYScale, trackWobbleYScaleMax));
        _player = Player.Instance;
        if (targetIsPlayer && _player != null)
            _target = _player.transform;
        // Without a target, the aim point is maxBeamDistance straight ahead.
        _currentPosition = _target != null ? _target.position + Vector3.up * heightOffset : transform.position + transform.forward * maxBeamDistance;
        _finalPosition = _currentPosition;
        if (projectile != null)
        {
            // SetParent with worldPositionStays false, followed by a zero local position, puts the
            // projectile back at the parent's origin. It falls back to this transform if there was
            // no parent.
            projectile.SetParent(_cacheParent != null ? _cacheParent : transform, false);
            projectile.localPosition = Vector3.zero;
            // Seeds the flight cast so that it starts from the projectile's reset position.
            _projectileLastPosition = projectile.position;
        }
        SetActive(hideOnShot, true);
        SetActive(hideOnExplode, true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        // Cancels pending self-destruct and despawn coroutines, so they cannot fire on a later
        // reuse.
        StopAllCoroutines();
        // Shoot leaves the projectile at the scene root. Reparenting it keeps it with this object
        // while it sits in the pool.
        if (projectile != null && _cacheParent != null)
            projectile.SetParent(_cacheParent, false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ExplodeInPlace()
    {
        Explode(projectile != null ? projectile.position : transform.position, selfExplosion);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitForSelfExplosion()
    {
        // Skipped if a hit or arrival already caused an explosion during the wait.
        yield return new WaitForSeconds(selfDestructTime);
        if (!_exploded)
            ExplodeInPlace();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Explode(Vector3 inHitPosition, PoolManagerObj inExplosion)
    {   
        // A hit, arrival and the self-destruct timer can each call this method, but only the first
        // call takes effect.
        if (_exploded)
            return;
        _exploded = true;
        if (projectile != null)
            projectile.position = inHitPosition;
        if (inExplosion != null && inExplosion.transform != null)
            Instantiate(inExplosion.transform, inHitPosition, Quaternion.identity);
        SetActive(hideOnExplode, false);
        // _exploded stays true, so PerformUpdate does nothing until Despawn runs.
        StartCoroutine(WaitForDespawn());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitForDespawn()
    {
        yield return new WaitForSeconds(despawnAfterExplodeTime);
        Despawn();
    }

    // Back to its pool, or switched off.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Despawn()
    {
        PathologicalGames.SpawnPool spawnPool;
        // The first pool that reports this transform as spawned takes it back, and the return
        // stops a second despawn.
        foreach (var pool in PathologicalGames.PoolManager.Pools)
        {
            spawnPool = pool.Value;
            if (spawnPool != null && spawnPool.IsSpawned(transform))
            {
                spawnPool.Despawn(transform);
                return;
            }
        }
        // Not spawned by any pool, so the object is deactivated instead, which also runs
        // OnDisable.
        gameObject.SetActive(false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnPostLateUpdate()
    {
        // Update skips its call when this flag is set, so only this entry point drives the beam.
        if (usePostLateUpdate)
            PerformUpdate();
    }

    // Moves the aim point toward the target (leading it, wobbling, missing a climbing player).
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Tracking()
    {
        if (_target == null)
            return;
        Vector3 desired = _target.position + Vector3.up * heightOffset;
        // Velocity lead needs the player's Rigidbody, so it only applies when the target is the
        // player.
        Rigidbody targetBody = _player != null && _target == _player.transform ? _player.state.Rigidbody : null;
        if (leadPlayer && targetBody != null)
            desired += new Vector3(targetBody.velocity.x, 0f, targetBody.velocity.z) * leadAmount;
        if (_player != null && _target == _player.transform && _player.State == PlayerStateType.Climbing)
            desired += missWhenClimbOffset;
        // Sine on transform.right and cosine on up trace an ellipse with period 2π /
        // _trackWobbleSpeed. For example, a speed of π gives a 2 s loop. Because it uses
        // Time.time, instances with the same speed wobble in phase.
        float t = Time.time * _trackWobbleSpeed;
        desired += transform.right * (Mathf.Sin(t) * _trackWobbleXScale) + Vector3.up * (Mathf.Cos(t) * _trackWobbleYScale);
        // Moves at most _trackingSpeed × deltaTime per frame. For example, a speed of 5 at dt 0.02
        // moves 0.1 units per frame.
        _currentPosition = _trackingSpeed > 0f ? Vector3.MoveTowards(_currentPosition, desired, _trackingSpeed * Time.deltaTime) : desired;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsIgnoreTag(GameObject go, string[] ignore)
    {
        if (go == null || ignore == null)
            return false;
        foreach (string tag in ignore)
        {
            if (go.CompareTag(tag))
                return true;
        }
        return false;
    }

    // Aims and stretches the beam while tracking, shoots when tracking is over, then flies the shot to its end.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PerformUpdate()
    {
        if (_exploded)
            return;
        float dt = Time.deltaTime;
        if (!_shot)
        {
            _currentTrackingTime += dt;
            Tracking();
            Vector3 aim = _currentPosition - transform.position;
            // LookRotation needs a non-zero vector, so an aim point exactly at the origin keeps
            // the last rotation.
            if (aim.sqrMagnitude > 0f)
                transform.rotation = Quaternion.LookRotation(aim);
            // The cast runs along the forward direction just set. Its hit also becomes the shot's
            // destination.
            bool hit = useSpherecastForAim
                ? Physics.SphereCast(transform.position, spherecastAimRadius, transform.forward, out _hitInfo, maxBeamDistance, hitLayers, triggerInteraction)
                : Physics.Raycast(transform.position, transform.forward, out _hitInfo, maxBeamDistance, hitLayers, triggerInteraction);
            float length = hit ? _hitInfo.distance : maxBeamDistance;
            // The lengthDistance > 0 check avoids a divide by zero.
            if (useAdjustableBeam && adjustableBeam != null && lengthDistance > 0f)
                adjustableBeam.localScale = new Vector3(adjustableBeam.localScale.x, adjustableBeam.localScale.y, length / lengthDistance);
            if (spotLight != null)
                spotLight.position = transform.position + transform.forward * Mathf.Max(0f, length - spotLightDistanceFromEnd);

            // _preShot makes the effect play once per shot.
            if (!_preShot && _currentTrackingTime >= trackingTime - preShotTime)
            {
                _preShot = true;
                if (preShotEffect != null && preShotEffect.transform != null)
                    _preShotEffect = Instantiate(preShotEffect.transform, transform.position, transform.rotation, transform);
                if (steamParticle != null)
                    steamParticle.Play();
            }
            if (_currentTrackingTime >= trackingTime)
            {
                // Aiming continues during this wait, so the final point can still move.
                _currentWaitAfterTrackingTime += dt;
                if (_currentWaitAfterTrackingTime >= trackingWaitAfterTrackTime)
                    Shoot(hit ? _hitInfo.point : transform.position + transform.forward * length);
            }
            // Returning here stops the projectile from moving in the same frame that Shoot is
            // called.
            return;
        }

        if (_continueTrackingAfterShotCurTime < continueTrackingAfterShotTime)
        {
            _continueTrackingAfterShotCurTime += dt;
            Tracking();
            _finalPosition = _currentPosition;
        }
        // With no projectile, the shot explodes at its destination right away.
        if (projectile == null)
        {
            Explode(_finalPosition, explosion);
            return;
        }
        // Speed is the remaining distance over the remaining time. For example, 12 units left at
        // _shotTime 0.4 of 1.0 gives 12 / 0.6 = 20 u/s. Once the time is used up, Max(dt, …) makes
        // the speed cover the whole remaining distance in that frame.
        float speed = shotTime > 0f ? Vector3.Distance(_projectileLastPosition, _finalPosition) / Mathf.Max(dt, shotTime - _shotTime) : shootSpeed;
        _shotTime += dt;
        Vector3 next = Vector3.MoveTowards(projectile.position, _finalPosition, speed * dt);
        Vector3 step = next - _projectileLastPosition;
        RaycastHit stepHit = default;
        // Casting from the last position over exactly this frame's step catches colliders a fast
        // shot would otherwise jump past. A zero step is not cast.
        bool struck = step.sqrMagnitude > 0f && (performSphereCast
            ? Physics.SphereCast(_projectileLastPosition, sphereCastRadius, step.normalized, out stepHit, step.magnitude, hitLayers, triggerInteraction)
            : Physics.Raycast(_projectileLastPosition, step.normalized, out stepHit, step.magnitude, hitLayers, triggerInteraction));
        _hitInfoAfterShot = stepHit;
        projectile.position = next;
        _projectileLastPosition = next;
        // A hit explodes at the contact point. Otherwise the shot explodes on arriving within 0.01
        // units (a squared distance of 0.0001) of its destination.
        if (struck)
            Explode(stepHit.point, explosion);
        else if ((next - _finalPosition).sqrMagnitude <= 0.0001f)
            Explode(_finalPosition, explosion);
    }

    public void Shoot(Vector3 inFinalPosition)
    {
        _shot = true;
        _finalPosition = inFinalPosition;
        if (projectile != null)
        {
            // Detached with its world position kept, so the flight no longer follows this object's
            // movement.
            projectile.SetParent(null, true);
            _projectileLastPosition = projectile.position;
        }
        SetActive(hideOnShot, false);
        if (shotEffect != null && shotEffect.transform != null)
            Instantiate(shotEffect.transform, transform.position, transform.rotation);
        if (selfDestructTime > 0f)
            StartCoroutine(WaitForSelfExplosion());
    }

    /// <summary>
    /// Skips a null array and any null entries.
    /// </summary>
    public static void SetActive(GameObject[] inObjects, bool inActive)
    {
        if (inObjects == null)
            return;
        foreach (GameObject go in inObjects)
        {
            if (go != null)
                go.SetActive(inActive);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (!usePostLateUpdate)
            PerformUpdate();
    }
}

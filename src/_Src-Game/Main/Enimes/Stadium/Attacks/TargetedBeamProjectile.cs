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
    public bool targetIsPlayer;
    public bool usePostLateUpdate;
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
    public float trackingTime = 1;
    //Set this higher to give the player time to make corrections after the shot starts
    public float trackingWaitAfterTrackTime;
    public float trackingSpeed;
    public float trackingSpeedMax;
    public float trackWobbleSpeed;
    public float trackWobbleSpeedMax;
    public float trackWobbleXScale;
    public float trackWobbleXScaleMax;
    public float trackWobbleYScale;
    public float trackWobbleYScaleMax;
    public float heightOffset = -0.5f;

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
    public float selfDestructTime;
    public bool performSphereCast;
    public float sphereCastRadius;
    public float despawnAfterExplodeTime;
    public PoolManagerObj shotEffect;
    public ThirdPersonCameraController shakeCamera;
    public GameObject[] hideOnShot;
    public FadeMaterialFloat[] fadeReverseOnShot;
    public GameObject[] hideOnExplode;

    [Header("Explosion")]
    public PoolManagerObj explosion;
    public PoolManagerObj selfExplosion;

    // Caches ---------

    public bool _shot;
    public bool _exploded;

    // Not Params ---------

    public Transform _target;
    public Player _player;
    public Vector3 _currentPosition;
    public Vector3 _finalPosition;
    public float _currentTrackingTime;
    public float _currentWaitAfterTrackingTime;
    public bool _preShot = false;
    public float _shotTime;

    public Transform _cacheParent;
    public Vector3 _projectileLastPosition;
    public RaycastHit _hitInfo;

    public RaycastHit _hitInfoAfterShot;

    public DeformCollision _deformCollision;

    // --------

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ExplodeInPlace()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitForSelfExplosion()
    {
        yield return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Explode(Vector3 inHitPosition, PoolManagerObj inExplosion)
    {   
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitForDespawn()
    {
        yield return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Despawn()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnPostLateUpdate()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Tracking()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsIgnoreTag(GameObject go, string[] ignore)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PerformUpdate()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
    }
}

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
    [Range(-2, 2)]
    public float leadAmountMax;
    [Range(-2, 2)]
    public float leadAmountMin;
    public float moveSpeed;
    public float moveSpeedMax;
    public float stopTrackingDistance;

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
    public float _killTimer;
    public bool destroy = false;
    public MasterAudioSound onFireSound;
    public MasterAudioSound flyLoopSound;
    public PlaySoundResult _flyLoopSoundResult;
    public MasterAudioSound onHitSound;
    public bool spawnOnHit;
    public PoolManagerObj spawnObj;
    public Vector3 _offsetFromTarget;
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
    public void Despawn(Vector3 hitpoint)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void QuietDespawn()
    {
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Fire()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool UpdateCommand(RaycastCommand inRaycastCommand)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
    }
}

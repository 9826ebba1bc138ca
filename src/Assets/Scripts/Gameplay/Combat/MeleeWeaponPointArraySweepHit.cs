/*
 * Turns a melee swing into hits by tracing lines on every Actor update tick while _doAttack is
 * set: from each point's previous position to its current one, and between neighbouring points.
 * The first tick of a swing only records positions and clears the hit lists, so nothing is hit
 * until the points have moved. Actors take damage and optional ragdoll force, loose non-kinematic
 * rigidbodies get an impulse, and fractured objects explode when damageDestructibles is on; each
 * is hit at most once per swing. Every hit goes through Strike, which spawns the effect, plays the
 * sound, starts the slow-time effect and raises onStrikeEvent.
 */
using System;
using System.Collections.Generic;
using AwesomeTechnologies;
using AwesomeTechnologies.VegetationSystem;
using TalneRex;
using TalneRexLibrary;
using NodeCanvas.Tasks.Actions;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Utility = TalneRex.Utility;


public partial class MeleeWeaponPointArraySweepHit : MonoBehaviour
{
    public event System.Action onStrikeEvent;

    public Transform[] pointArray;

    public LayerMask hitLayers;

    [Header("Who To Hit")]
    public bool damageDestructibles;
    
    [Header("Damage")]
    [Tooltip("How much damage does in each attack")]
    public float damageAmount;
    
    public DamageTypeMultipliers[] damageMultipliers;
    
    [Tooltip("What type of attack is this.")]
    public Actor.OnHitType damageType;
    
    [Tooltip("If set to false the Actor hit will not react with a OnHit animation")]
    public bool triggerOnHit;
    
    [Header("Added Force")]
    [Tooltip("Add force scale to ragdoll, 0 means no force")]
    public float forceScale;
    
    [Tooltip("Factor the mass into the equation")]
    public float mass;
    
    [Tooltip("Adds more force in the +Y direction")]
    public float upwardForceAdd;
    
    [Tooltip("Minimum force")]
    public float minForce;
    
    [Tooltip("Maximum force")]
    public float maxForce;
    
    [Tooltip("Add force to items as well.")]
    public float itemForceMultiplier;

    [Tooltip("The farthest distance to receive the force for destructibles")]
    public float maxDistance;
    
    [Tooltip("PuppetMaster Characters by default use their mass to determine if they will be knocked down, this will ignore that and knock them down even on small forces.")]
    public bool ignorePuppetMass;
    
    [Tooltip("Leaving this at default (5) makes sure the player and puppets take a similar amount of force. MeleeWeapons will set it to 1")]
    public float puppetForceDivider;
    
    [Header("Slow Time Effect")]
    [Tooltip("Anytime damage is applied from this trigger time is slowed for a split second.")]
    public bool slowTimeOnHit;
    public float slowTimeOnHitTime;
    
    public AnimationCurve slowTimeOnHitCurve;

    [Header("Recoil")] 
    public bool allowShieldRecoil;

    [Header("FX/Sound")]
    [Tooltip("An Sound to play when hit")]
    public PoolNames.MasterAudioSound hitEffectSound = PoolNames.MasterAudioSound.NONE;
    
    [Tooltip("An Effect to play on the target when hit")]
    public PoolNames.PoolManagerObj hitEffect = PoolNames.PoolManagerObj.NONE;

    /// <summary>
    /// The last positions of each of the transforms
    /// </summary>
    public Vector3[] _lastPos;
    
    /// <summary>
    /// The start positions of each of the transforms
    /// </summary>
    public Vector3[] _startPos;
    
    /// <summary>
    /// Any of the actors we have already hit
    /// </summary>
    public List<Actor> _hitActors;

    public List<GameObject> _hitItems;
    
    public List<Vector3> _hitTrees;
    
    public List<GameObject> _hitDestructibles;
    
    /// <summary>
    /// Seconds of slow time still left, counted in unscaled time. While it is above 0,
    /// Time.timeScale is driven by this component.
    /// </summary>
    public float _currentSlowTime;

    public RaycastHit _hitInfo;

    /// <summary>
    /// Cached in Awake so that OnDisable removes the same delegate OnEnable added to the static
    /// Actor.onUpdateEvent.
    /// </summary>
    System.Action _internalUpdateAction = null;

    [Tooltip("The swing is on: the points sweep and hit what they pass through")]
    public bool _doAttack;

    [Tooltip("Scales damageAmount, set by the weapon")]
    public float multiplier = 1f;

    /// <summary>
    /// Whether the previous tick was inside a swing. Going from false to true starts a new swing.
    /// </summary>
    public bool _wasAttacking;

    /// <summary>
    /// The actor holding the weapon, found among the parents at the first swing if not already set.
    /// Its own sweeps never damage it.
    /// </summary>
    public Actor _owner;

    public void Awake()
    {
        _internalUpdateAction = InternalUpdate;
    }

    public void OnEnable()
    {
        Actor.onUpdateEvent += _internalUpdateAction;
    }

    /// <summary>
    /// Restores a time scale of 1 if disabled in the middle of a slow-time effect, so the game is
    /// not left slowed.
    /// </summary>
    public void OnDisable()
    {
        Actor.onUpdateEvent -= _internalUpdateAction;
        if (_currentSlowTime > 0f)
            Time.timeScale = 1f;
    }

    /// <summary>
    /// Runs from Actor.onUpdateEvent. Slow time is updated before the attack check so it keeps
    /// counting down between swings. Positions are also re-recorded if pointArray changed length.
    /// </summary>
    public void InternalUpdate()
    {
        if (pointArray == null || pointArray.Length == 0)
            return;
        UpdateSlowTime();
        if (!_doAttack)
        {
            _wasAttacking = false;
            return;
        }
        if (!_wasAttacking || _lastPos == null || _lastPos.Length != pointArray.Length)
        {
            // A new swing: start from where the points are now and forget who was hit.
            _wasAttacking = true;
            _lastPos = new Vector3[pointArray.Length];
            _startPos = new Vector3[pointArray.Length];
            for (int i = 0; i < pointArray.Length; i++)
                _lastPos[i] = _startPos[i] = pointArray[i].position;
            if (_hitActors == null) _hitActors = new List<Actor>();
            if (_hitItems == null) _hitItems = new List<GameObject>();
            if (_hitDestructibles == null) _hitDestructibles = new List<GameObject>();
            _hitActors.Clear();
            _hitItems.Clear();
            _hitDestructibles.Clear();
            if (_owner == null) _owner = GetComponentInParent<Actor>();
            return;
        }
        // Each point is traced along its own path since the last tick, and also from the previous
        // point to it, so anything lying across the blade between two points is caught even
        // without motion. With three points that is up to five traces per tick.
        for (int i = 0; i < pointArray.Length; i++)
        {
            Vector3 now = pointArray[i].position;
            Sweep(_lastPos[i], now);
            if (i > 0)
                Sweep(pointArray[i - 1].position, now);
            _lastPos[i] = now;
        }
    }

    // Hits everything on the line from inFrom to inTo, each thing once a swing.
    public void Sweep(Vector3 inFrom, Vector3 inTo)
    {
        Vector3 delta = inTo - inFrom;
        float distance = delta.magnitude;
        // Zero-length segments are skipped, which also keeps the direction division below from
        // dividing by zero.
        if (distance <= Mathf.Epsilon)
            return;
        // RaycastAll returns every collider on the segment within hitLayers, so one trace can hit
        // several targets. An actor takes priority, then a loose rigidbody, then a fracturable
        // object.
        foreach (RaycastHit hit in Physics.RaycastAll(inFrom, delta / distance, distance, hitLayers))
        {
            _hitInfo = hit;
            Actor actor = hit.collider.GetComponentInParent<Actor>();
            if (actor != null)
            {
                if (actor != _owner && !_hitActors.Contains(actor))
                {
                    _hitActors.Add(actor);
                    HitActor(actor, hit, delta / distance);
                }
            }
            else if (hit.rigidbody != null && !hit.rigidbody.isKinematic && !_hitItems.Contains(hit.rigidbody.gameObject))
            {
                _hitItems.Add(hit.rigidbody.gameObject);
                hit.rigidbody.AddForceAtPosition(delta / distance * Force(hit.point) * itemForceMultiplier, hit.point, ForceMode.Impulse);
                Strike(hit);
            }
            else if (damageDestructibles && hit.collider.GetComponentInParent<FracturedObject>() is FracturedObject fractured && !_hitDestructibles.Contains(fractured.gameObject))
            {
                _hitDestructibles.Add(fractured.gameObject);
                fractured.ExplodeTarget(hit.point, Force(hit.point), maxDistance);
                Strike(hit);
            }
        }
    }

    /// <summary>
    /// Damage is damageAmount times the weapon multiplier times the per-type multiplier for this
    /// actor; for example, 20 * 1.5 * 2 = 60, applied as -60 health. The hit direction is sent as
    /// the Euler angles of the swing direction.
    /// </summary>
    public void HitActor(Actor inActor, RaycastHit inHit, Vector3 inDirection)
    {
        float damage = damageAmount * multiplier * DamageTypeMultipliers.Get(damageMultipliers, inActor);
        Vector3 euler = Quaternion.LookRotation(inDirection).eulerAngles;
        inActor.AffectHealth(-damage, inHit.point, euler, inHit.collider.transform, damageType, triggerOnHit);
        // Force is pushed only to Characters, and only when forceScale is positive. The direction
        // is tilted up by upwardForceAdd before normalising.
        if (forceScale > 0f && inActor is Character character)
            character.AddOnHitForce((inDirection + Vector3.up * upwardForceAdd).normalized, Force(inHit.point), ignorePuppetMass, puppetForceDivider);
        Strike(inHit);
    }

    /// <summary>
    /// Force is forceScale times mass, with a mass of 0 or below counted as 1, then clamped between
    /// minForce and the larger of minForce and maxForce. Example: forceScale 10, mass 2, minForce 5
    /// and maxForce 15 give 20, clamped to 15.
    /// </summary>
    public float Force(Vector3 inPoint)
    {
        float force = forceScale * (mass > 0f ? mass : 1f);
        return Mathf.Clamp(force, minForce, Mathf.Max(minForce, maxForce));
    }

    /// <summary>
    /// The effect is spawned at the hit point facing along the surface normal, or facing up when
    /// the normal is zero. Each strike restarts the slow-time countdown at its full length.
    /// </summary>
    public void Strike(RaycastHit inHit)
    {
        if (hitEffect != null && hitEffect != PoolNames.PoolManagerObj.NONE && hitEffect.transform != null)
            Instantiate(hitEffect.transform, inHit.point, Quaternion.LookRotation(inHit.normal.sqrMagnitude > 0f ? inHit.normal : Vector3.up));
        if (hitEffectSound != null && hitEffectSound != PoolNames.MasterAudioSound.NONE)
            hitEffectSound.PlayOneShot();
        if (slowTimeOnHit && slowTimeOnHitTime > 0f)
            _currentSlowTime = slowTimeOnHitTime;
        onStrikeEvent?.Invoke();
    }

    // After a hit, time is slowed along the curve for a moment, then set back.
    public void UpdateSlowTime()
    {
        if (_currentSlowTime <= 0f)
            return;
        // Counted in unscaled time, so the slowdown does not stretch its own length.
        _currentSlowTime -= Time.unscaledDeltaTime;
        // At the end, time scale returns to 1. Before that, the curve is read at progress 1 -
        // remaining / total, and the result is clamped to 0..1. With slowTimeOnHitTime 0.2 and
        // 0.15 left, it is sampled at 0.25.
        if (_currentSlowTime <= 0f)
            Time.timeScale = 1f;
        else if (slowTimeOnHitCurve != null)
            Time.timeScale = Mathf.Clamp01(slowTimeOnHitCurve.Evaluate(1f - _currentSlowTime / slowTimeOnHitTime));
    }
}

using System;
using System.Collections.Generic;
using AwesomeTechnologies;
using AwesomeTechnologies.VegetationSystem;
using TalneRex;
using TalneRexLibrary;
using TalneRexLibrary.Utilities;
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
    
    public float _currentSlowTime;

    public RaycastHit _hitInfo;

    System.Action _internalUpdateAction = null;

    public void Awake()
    {
        _internalUpdateAction = InternalUpdate;
    }

    public void OnEnable()
    {
        Actor.onUpdateEvent += _internalUpdateAction;
    }

    public void OnDisable()
    {
        Actor.onUpdateEvent -= _internalUpdateAction;
    }
}

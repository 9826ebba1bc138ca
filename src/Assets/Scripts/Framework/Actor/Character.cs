/*
 * Gives an Actor an animator-driven body: four action channels (whole body, upper body, left arm,
 * right arm), puppet physics, aggro through a NodeCanvas blackboard, timed invincibility and
 * ground-surface detection. PreAwake creates or keeps the CharacterData, and ResetData later swaps
 * it in and mirrors the despawn flag into the blackboard. ProcessStaticID fills the animator,
 * blackboard and behaviour tree from the same GameObject when the inspector left them empty. Each
 * try-action setter fires onSwitchActionExit and then WasSet on the new action, while each
 * current-action setter records the previous action before calling StartEvent. OnEnable can start
 * an invincibility timer that Update counts down, and AffectHealth ignores all damage while
 * invincible is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TalneRex;
using TalneRex.Data;
using RootMotion.Dynamics;
using TalneRex.Utility;
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using TalneRex.AI;
using ParadoxNotion.Design;
using XftWeapon;

public partial class Character : Actor
{
    [Header("Character Class Variables")]
    [Tooltip("Used for spawning items and effects at specific transforms during animation in the animator")]
    public AttachmentPoint[] attachmentPoints;
    public EffectControllerByName[] effectControllers;
    /// <summary>
    /// Per-area damage scaling; each entry can also carry a part that breaks off, handled by its
    /// Apply method.
    /// </summary>
    public AreaDamageMultiplier[] damageMultipliers;

    /// <summary>
    /// While true, AffectHealth returns 0 without calling the base damage path. The timer in Update
    /// clears it through SetInvincible(false).
    /// </summary>
    public bool invincible;
    [Tooltip("If set higher than 0 invincible will be set on enable for the time entered.")]
    public float invincibleOnEnableTime;
    public AnimatorAction debugAction;
    public NodeCanvas.ActionListPlayer initialActions;

    public BehaviourPuppet behaviourPuppet;

    public string m_AnimatorStringTryAction;

    public string animatorStringTryActionUpperBody;

    public string animatorStringTryActionLeftArm;

    public string animatorStringTryActionRightArm;

    public bool useOnHitTrigger;
    [Tooltip("Damage amount needs to be less than this to play the on hit trigger.")]
    public float onHitThreshold;
    [Tooltip("On hit animator trigger")]
    public string animatorStringOnHitTrigger;
    public bool useOnHitLargeTrigger;
    [Tooltip("Damage amount needs to be less than this to play the on hit trigger.")]
    public float onHitLargeThreshold;
    [Tooltip("On hit animator trigger")]
    public string animatorStringOnHitLargeTrigger;
    [Tooltip("When dead this bool is set")]
    public string onDeathAnimatorBool;

    public float m_WalkSpeed;
    public float m_RunSpeed;
    public float m_DashSpeed;
    public float m_BowMoveSpeed;
    public float m_AngularSpeed;

    [Tooltip("How much energy cost to spawn this monster? This is used for MasterAI")]
    public float energyToSpawn;
    [Tooltip("How far out is the monster spawned from the player? This is used for MasterAI")]
    public float spawnRange;

    [Tooltip("Behavior Tree Player Variable for which player is on this character")]
    public string bvPlayerPlayerOn;
    [Tooltip("Behavior Tree bool Variable if this character has despawn process in behavior tree.")]
    public string bvBoolDespawn;
    [Tooltip("The target Behavior Tree Player Variable we want to get for the action target area. This is when we want to restrict this character within specific area. When player outside this area all action include shot arrow to get aggro will not work.")]
    public string bvPlayerActionTarget = "";

    [Tooltip("The target Behavior Tree bool Variable we want to set to true when this enemy has been aggro.")]
    public string bvBoolHasAggro;
    [Tooltip("The target Behavior Tree Vector3 Variable we want to set for the intial/source location to aggro this enemy. Like where the arrow is fired.")]
    public string bvVector3AggroPosition = "";
    [Tooltip("Make sure the aggro position the enemy will move to is inside of their chase trigger. This needs to be a sphere to work.")]
    public SphereCollider chaseTrigger;

    public float mass;

    [Tooltip("When the angle between body facing and world up is less than this while climbing on this character. We will automatic go into pendulum. Negative value means never.")]
    public float playerToPendulumAngle;

    [Header("Glow")]
    [Tooltip("Leave to false for bosses that use skins")]
    public bool glowOnCharacter = false;
    public float autoTurnOffGlowTime;
    public float glowFadeOnSpeed;
    public float glowFadeOffSpeed;
    [ColorUsage(true, true, 0f, 8f, 0.125f, 3f)]
    public Color glowNormal;
    [ColorUsage(true, true, 0f, 8f, 0.125f, 3f)]
    public Color glowAngry;
    public Renderer[] glowRenderers;

    [Header("Clean Up")]
    [Tooltip("Game objects we want to destroy when this character is destroy/delete. This ususally for those game object detach by NodeCanvas then the game restart before NodeCanvas can run clean up")]
    public GameObject[] destroyOnDestroy;
    public GameObject[] enableIfAlive;

    [Header("Group AI")]
    [Tooltip("The group center to inner circle slot. -1 means we don't use inner circle like range units")]
    public float innerSlotDistance;
    [Tooltip("The range from group center to outer circle slot"), MinMaxRange(0, 50)]
    public MinMaxRange outerSlotMinMax;
    [Tooltip("The slots radius when this unit occupied")]
    public float slotRadius;
    [HideInInspector]
    public Vector3 slotOffset;

    [Header("Surface Type Check")]
    public float castDistance;
    public float originOffset;
    public bool debugSurfaceOverride;
    public GroundSurfaceType debugSurfaceType;
    
    [Header("Melee Weapon FX")]
    public XWeaponTrail meleeWeaponTrail;
    /// <summary>
    /// The setter only toggles the trail when the new value differs from the cached flag. The flag
    /// is stored even with no trail assigned, so a trail assigned later is not switched until the
    /// value changes again.
    /// </summary>
    public bool SetWeaponTrail
    {
        get { return _setWeaponTrail; }
        set
        {
            if (meleeWeaponTrail != null)
            {
                if(value != _setWeaponTrail)
                    meleeWeaponTrail.Activate = value;
            }
            _setWeaponTrail = value;
        }
    }

    /// <summary>
    /// Defaults to true and has no setter here, so only subclasses can change it through _enemy.
    /// </summary>
    public bool Enemy { get { return _enemy; } }

    protected bool _setWeaponTrail;
    protected bool _enemy = true;
    protected int m_tryActionHash;
    protected int _tryActionUpperBodyHash;
    protected int _tryActionRightArmHash;
    protected int _tryActionLeftArmHash;
    protected int _onHitTriggerHash;
    protected int _onHitLargeTriggerHash;
    protected int _onDeathBoolHash;
    protected int m_originalLayer;
    protected Vector3 m_movementDir;
    protected float damageResist;
    protected float _invincibleTime;

    protected float _healthDull;

    /// <summary>
    /// A read-only view of the same backing field that HealthDull reads and writes.
    /// </summary>
    public float HealthEffect { get { return _healthDull; } }

    public float HealthDull { get { return _healthDull; } set { _healthDull = value; } }

    protected Blackboard _blackboard;
    public Blackboard Blackboard { get { return _blackboard; } }
    protected BehaviourTreeOwner _behaviourTree;
    public BehaviourTreeOwner BehaviourTree { get { return _behaviourTree; } }

    public Animator m_animator;
    public Animator Animator { get { return m_animator; } }

    protected LocomotionController m_LocomotionController;
    protected GameController gameController;

    protected bool _externalOverride = false;
    protected bool _staminaSetOverride = false;

    public bool StaminaSetOverride { get { return _staminaSetOverride; } }

    protected bool _overrideMoveControls = false;
    public bool OverrideMoveControls { get { return _overrideMoveControls; } set { _overrideMoveControls = value; } }

    public void ToggleOverrideControls()
    {
        _overrideMoveControls = !_overrideMoveControls;
    }

    public virtual float GetMovementSpeed()
    {
        return 0f;
    }

    protected bool _knockedDown = false;
    public virtual bool KnockedDown { get { return _knockedDown; } set { _knockedDown = value; } }

    protected float _waterSurfaceHeight = 0f;
    public float WaterSurfaceHeight { get { return _waterSurfaceHeight; } set { _waterSurfaceHeight = value; } }
    protected float _waterSwimDepthAdd = 0f;
    public float WaterSwimDepthAdd { get { return _waterSwimDepthAdd; } set { _waterSwimDepthAdd = value; } }
    protected bool _inWater = false;
    public bool InWater { get { return _inWater; } set { _inWater = value; } }

    protected List<Material> _mats;
    protected List<Renderer> _renderers;
    protected float _glow;
    /// <summary>
    /// A boolean view over the float _glow. Any positive value reads as on, for example 0.3 gives
    /// true, and setting the property writes exactly 1 or 0.
    /// </summary>
    public bool Glow
    {
        get { return _glow > 0f; }
        set { _glow = value ? 1f : 0f; }
    }

    protected AnimatorAction m_tryAction;

    /// <summary>
    /// A different action first fires onSwitchActionExit while the old action is still held, then
    /// stores the new one and calls WasSet on it. Assigning the action already held does nothing.
    /// </summary>
    public virtual AnimatorAction TryAction
    {
        get { return m_tryAction; }
        set
        {
            if (m_tryAction != value)
            {
                if(onSwitchActionExit != null)
                    onSwitchActionExit();
                m_tryAction = value;
                m_tryAction.WasSet(this);
            }
        }
    }

    protected AnimatorAction m_currentAction;
    /// <summary>
    /// The replaced action moves to m_previousAction before StartEvent runs on the new one.
    /// Reassigning the same action is ignored.
    /// </summary>
    public virtual AnimatorAction CurrentAction
    {
        get { return m_currentAction; }
        set
        {
            if(m_currentAction != value)
            {
                m_previousAction = m_currentAction;
                m_currentAction = value;
                m_currentAction.StartEvent(this);
            }
        }
    }

    protected FSMBehavior _fsmState;

    public FSMBehavior FSMState
    {
        get { return _fsmState; }
    }

    /// <summary>
    /// Accepts only a state that compares greater than the held one and returns true. A lower or
    /// equal state returns false and leaves the held state unchanged.
    /// </summary>
    public bool SetFSMState(FSMBehavior inCurrent)
    {
        if (_fsmState == null)
            return true;
        if(inCurrent > _fsmState)
        {
            _fsmState = inCurrent;
            return true;
        } else
        { 
            return false;
        }
    }

    protected AnimatorAction m_previousAction;
    public AnimatorAction PreviousAction { get { return m_previousAction; } }

    /// <summary>
    /// Invoked by the four try-action setters just before they replace their action.
    /// </summary>
    public System.Action onSwitchActionExit;

    protected AnimatorActionUpperBody _tryActionUpperBody;
    public virtual AnimatorActionUpperBody TryActionUpperBody
    {
        get { return _tryActionUpperBody; }
        set
        {
            if (_tryActionUpperBody != value)
            {
                if (onSwitchActionExit != null)
                    onSwitchActionExit();
                _tryActionUpperBody = value;
                _tryActionUpperBody.WasSet(this);
            }
        }
    }
    protected AnimatorActionUpperBody _currentActionUpperBody;
    /// <summary>
    /// Unlike CurrentAction, there is no equality check. Reassigning the same action calls
    /// StartEvent again and makes the previous action equal to the current one.
    /// </summary>
    public virtual AnimatorActionUpperBody CurrentActionUpperBody
    {
        get { return _currentActionUpperBody; }
        set
        {
            {
                _previousActionUpperBody = _currentActionUpperBody;
                _currentActionUpperBody = value;
                _currentActionUpperBody.StartEvent(this);
            }
        }
    }

    protected AnimatorActionUpperBody _previousActionUpperBody;
    public AnimatorActionUpperBody PreviousActionUpperBody { get { return _previousActionUpperBody; } }

    protected AnimatorActionLeftArm _tryActionLeftArm;
    public virtual AnimatorActionLeftArm TryActionLeftArm
    {
        get { return _tryActionLeftArm; }
        set
        {
            if (_tryActionLeftArm != value)
            {
                if (onSwitchActionExit != null)
                    onSwitchActionExit();
                _tryActionLeftArm = value;
                _tryActionLeftArm.WasSet(this);
            }
        }
    }
    protected AnimatorActionLeftArm _currentActionLeftArm;
    /// <summary>
    /// Same as the upper-body setter: no equality check, so the same action restarts and overwrites
    /// the previous action.
    /// </summary>
    public virtual AnimatorActionLeftArm CurrentActionLeftArm
    {
        get { return _currentActionLeftArm; }
        set
        {
            {
                _previousActionLeftArm = _currentActionLeftArm;
                _currentActionLeftArm = value;
                _currentActionLeftArm.StartEvent(this);
            }
        }
    }

    protected AnimatorActionLeftArm _previousActionLeftArm;
    public AnimatorActionLeftArm PreviousActionLeftArm { get { return _previousActionLeftArm; } }

    protected AnimatorActionRightArm _tryActionRightArm;
    public virtual AnimatorActionRightArm TryActionRightArm
    {
        get { return _tryActionRightArm; }
        set
        {
            if (_tryActionRightArm != value)
            {
                if (onSwitchActionExit != null)
                    onSwitchActionExit();
                _tryActionRightArm = value;
                _tryActionRightArm.WasSet(this);
            }
        }
    }
    protected AnimatorActionRightArm _currentActionRightArm;
    /// <summary>
    /// Same as the other limb setters: no equality check, so the same action restarts and
    /// overwrites the previous action.
    /// </summary>
    public virtual AnimatorActionRightArm CurrentActionRightArm
    {
        get { return _currentActionRightArm; }
        set
        {
            {
                _previousActionRightArm = _currentActionRightArm;
                _currentActionRightArm = value;
                _currentActionRightArm.StartEvent(this);
            }
        }
    }

    protected AnimatorActionRightArm _previousActionRightArm;
    public AnimatorActionRightArm PreviousActionRightArm { get { return _previousActionRightArm; } }

    protected SlotType _currentSlot;
    public SlotType CurrentSlot { get { return _currentSlot; } set { _currentSlot = value; } }
    protected bool _pauseUpdate = false;
    /// <summary>
    /// While true, Destroy only sets health to zero and returns without destroying anything.
    /// </summary>
    public virtual bool PauseUpdate { get { return _pauseUpdate; } set { _pauseUpdate = value; } }

    protected SRCharacter _sdRecord;
    /// <summary>
    /// The setter casts explicitly, so assigning a record that is not an SRCharacter throws
    /// InvalidCastException.
    /// </summary>
    public override SRActor SDRecord { get { return _sdRecord; } set { _sdRecord = (SRCharacter)value; } }

    protected CharacterData _data;
    public CharacterData Data { get { return _data; } }

    protected float _originalWalkSpeed;
    protected float _originalRunSpeed;
    protected float _originalDashSpeed;
    protected float _movementSpeedScale;

    /// <summary>
    /// Returns Vector3.zero when no chase trigger is assigned, and the setter then does nothing.
    /// </summary>
    public UnityEngine.Vector3 ChaseCenter
    {
        get
        {
            if (chaseTrigger == null)
                return Vector3.zero;
            return chaseTrigger.transform.position;
        }
        set
        {
            if (chaseTrigger != null)
            {
                chaseTrigger.transform.position = value;
            }
        }
    }

    /// <summary>
    /// Reads and writes through _data, so PreAwake or ResetData must have run first.
    /// </summary>
    public int SubType
    {
        get
        {
            return _data.SubType;
        }
        set
        {
            _data.SubType = value;
        }
    }

    /// <summary>
    /// Invincibility returns 0 for any amount and position. Otherwise all arguments pass unchanged
    /// to Actor.
    /// </summary>
    public override float AffectHealth(float inAmount, Vector3 inPosition, Vector3 inEulerAngle, Transform hit = null, OnHitType inHitType = OnHitType.Ignore, bool inTriggerOnHit = true, bool inDrown = false, bool inIgnoreKnockDown = false)
    {
        if (invincible)
        {
            return 0f;
        }
        else
        {
            return base.AffectHealth(inAmount, inPosition, inEulerAngle, hit, inHitType, inTriggerOnHit, inDrown, inIgnoreKnockDown);
        }
    }

    /// <summary>
    /// Once the blackboard's has-aggro bool is true, later sources are ignored, so the first aggro
    /// position stays. Without a blackboard the call does nothing.
    /// </summary>
    public override void SetAggro(Vector3 inSource)
    {
        if (_blackboard != null)
        {
            if(_blackboard.GetVariableValue<bool>(bvBoolHasAggro))
                return;
            _blackboard.SetVariableValue(bvVector3AggroPosition, inSource);
        }
    }

    /// <summary>
    /// A paused character is not destroyed: its health is set to 0 instead, and destroyOnDestroy
    /// and the base Destroy are skipped.
    /// </summary>
    public override void Destroy()
    {
        if(_pauseUpdate)
        {
            _data.Health = 0f;
            return;
        }

        if(destroyOnDestroy != null)
        {
            foreach (GameObject g in destroyOnDestroy)
            {
                if (g != null)
                    Destroy(g);
            }
        }
        base.Destroy();
    }

    /// <summary>
    /// Force is scaled by 1/mass unless mass is 0 or below or ignored, then divided again in the
    /// coroutine. For example, force 100 with mass 20 gives 5, and the default divider of 5 gives
    /// 1, which is added to every muscle rigidbody rather than split among them.
    /// </summary>
    public virtual void AddOnHitForce(Vector3 direction, float force, bool ignorePuppetMass = false, float puppetForceDivider = 5f)
    {
        if (behaviourPuppet == null)
            return;
        Vector3 f = direction * force;
        if (!ignorePuppetMass && mass > 0f)
            f /= mass;
        StartCoroutine(WaitToApplyPuppetForce(f, puppetForceDivider));
    }

    public IEnumerator WaitToApplyPuppetForce(Vector3 totalForce, float puppetForceDivider)
    {
        // The force lands after the next physics step, so the puppet is checked again in case it
        // was removed meanwhile.
        yield return new WaitForFixedUpdate();
        if (behaviourPuppet == null || behaviourPuppet.puppetMaster == null)
            yield break;
        totalForce /= puppetForceDivider;
        foreach (RootMotion.Dynamics.Muscle m in behaviourPuppet.puppetMaster.muscles)
        {
            if (m != null)
            {
                if (m.rigidbody != null)
                    m.rigidbody.AddForce(totalForce);
            }
        }
    }

    /// <summary>
    /// With debugSurfaceOverride set, the inspector's debugSurfaceType is returned without any
    /// raycast.
    /// </summary>
    public GroundSurfaceType CheckSurfaceTypeUnderCharacter()
    {
        if(!debugSurfaceOverride)
        {
            float snowDepth = 0f;
            return CheckSurfaceTypeUnderCharacterWithSnowDepth(out snowDepth);
        }
        return debugSurfaceType;
    }

    /// <summary>
    /// Returns None and a snow depth of 0 when there is no locomotion controller, no active
    /// component or no ground hit.
    /// </summary>
    public GroundSurfaceType CheckSurfaceTypeUnderCharacterWithSnowDepth(out float snowDepth)
    {
        snowDepth = 0f;
        RaycastHit hit;

        if (m_LocomotionController != null)
        {
            if (m_LocomotionController.ActiveComponent != null)
            {
                // The ray starts originOffset above the character and is lengthened by the same
                // offset, so castDistance is measured below the transform position.
                if (Physics.Raycast(transform.position + transform.up * originOffset, -transform.up, out hit, castDistance + originOffset, gameController.layerMaskGround))
                {
                    //Actual [0f ~ 1f] ([0 ~ 255] when set up using shader graph)
                    if(hit.collider.gameObject.GetInstanceID() == gameController.terrainToMeshID)
                    {
                        return gameController.GetSurfaceTypeFromAlphaMap(hit.textureCoord);
                    } else
                    {
                        // In the editor this check is skipped, and every collider goes straight to
                        // GetGroundSurfaceInfoFromCollider.
                        if(!Application.isEditor)
                        {
                            if (!gameController.terrainToMeshInfo.ContainsKey(hit.collider.gameObject.GetInstanceID()))
                            {
                                GroundSurfaceDesignator[] gsds = hit.transform.root.GetComponents<GroundSurfaceDesignator>();
                                if(gsds == null || gsds.Length == 0)
                                {
                                    //We are using terrain to mesh colliders but the ground under character isn't set up correctly then it will assign it to rock surface type.
                                    return GroundSurfaceType.Rock;
                                }
                            }
                        }

                        GroundSurfaceInfo gsi = gameController.GetGroundSurfaceInfoFromCollider(hit.collider);
                        // Water takes priority over the collider's surface type, and the debug
                        // fight override below replaces both.
                        GroundSurfaceType gst = gsi.isWater ? GroundSurfaceType.InWater : gsi.surfaceType;
                        if(gameController.debugFightManager.customDebugEnabled && gameController.debugFightManager.surfaceSoundOverride)
                        {
                            gst = gameController.debugFightManager.debugSurfaceType;
                        }
                        if(gst == GroundSurfaceType.Snow)
                        {
                            // Depth is the hit height above the collider object's origin. For
                            // example, a hit at y 12.5 on an object at y 12 gives 0.5.
                            snowDepth = hit.point.y - hit.collider.gameObject.transform.position.y;
                        }
                        return gst;
                    }
                    
                }
            }
        }


        return GroundSurfaceType.None;
    }

    public virtual void SetPlayerOn(Player inPlayer)
    {
        if (_blackboard != null)
            _blackboard.SetVariableValue(bvPlayerPlayerOn, inPlayer);
    }

    /// <summary>
    /// Existing data is kept, and the base field data is pointed at the same instance.
    /// </summary>
    public override void PreAwake()
    {
        if (_data == null)
            _data = new TalneRex.Data.CharacterData(this);
        data = _data;
    }

    /// <summary>
    /// Components are fetched only when the inspector left the reference empty.
    /// </summary>
    public override void ProcessStaticID()
    {
        base.ProcessStaticID();
        if (m_animator == null)
            m_animator = GetComponent<Animator>();
        if (_blackboard == null)
            _blackboard = GetComponent<Blackboard>();
        if (_behaviourTree == null)
            _behaviourTree = GetComponent<BehaviourTreeOwner>();
    }

    public override void Awake()
    {
        base.Awake();
        if (m_animator != null)
        {
            // DebugFightManager.instance must already exist when an animator is present.
            m_animator.SetBool("DebugStay", DebugFightManager.instance.stay);
        }
        InitStateBehaviours();
        if (meleeWeaponTrail != null)
        {
            meleeWeaponTrail.Deactive();
            meleeWeaponTrail.Activate = false;
        }
    }

    public override void ResetData(ObjectData inData)
    {
        CharacterData data = (CharacterData)inData;
        _data = data;
        this.data = data;
        // The despawn bool is only written when a variable name is set, and a blackboard must
        // exist then.
        if (bvBoolDespawn != null && bvBoolDespawn.Length > 0)
        {
            if(ShouldDespawn)
                _blackboard.SetVariableValue(bvBoolDespawn, true);
            else
                _blackboard.SetVariableValue(bvBoolDespawn, false);
        }
    }

    public override void Start()
    {
        base.Start();
    }

    public virtual void Update()
    {
        // Once _invincibleTime reaches zero or below, invincibility is cleared. For example, 2
        // seconds at 60 frames per second clears it after about 120 frames.
        Actor.InvokeUpdateEvent();
        if(_invincibleTime > 0)
        {
            _invincibleTime -= Time.deltaTime;
            if(_invincibleTime <= 0)
            {
                SetInvincible(false);
            }
        }
    }

    public virtual void PassiveOnPostUpdate(PassiveSystem inPassiveSystem)
    {

    }

    public override void ResetValue()
    {
        if(_data != null)
            _data.ResetValue();
    }

    public virtual void OnEnable()
    {
        if (gameController != null)
            gameController.AddToHands(this);
        // A character already invincible from the inspector gets no timer, so it stays invincible.
        if (!Application.isEditor && invincibleOnEnableTime > 0f)
        {
            if (!invincible)
            {
                SetInvincible(true);
                _invincibleTime = invincibleOnEnableTime;
            }
        }
    }

    public virtual void OnDisable()
    {
        if (gameController != null)
            gameController.RemoveFromHands(this);
    }

    public virtual void OnDestroy()
    {
        if (customRigidConstraints != null)
            customRigidConstraints.Reset();
    }

    /// <summary>
    /// Despawnable characters are killed, and all others are only deactivated.
    /// </summary>
    public override void OutOfRange()
    {
        if (ShouldDespawn)
            Kill(true);
        else
            gameObject.SetActive(false);
    }
}

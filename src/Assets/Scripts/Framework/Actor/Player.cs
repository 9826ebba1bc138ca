/*
 * Stats that clamp and report their changes, movement speed modifiers, a small state machine, and
 * the static instance through which other code reaches the player. Awake registers the instance
 * and wires the owners first, then runs each partial Awake hook in a fixed order, with base.Awake
 * before AwakeStateBehaviours. Update copies the input stick into the axis and blend fields before
 * base.Update, runs the partial Update hooks, and ends with state.Update, so a pending interaction
 * callback fires after every other step of the frame. A hook with no implementing part compiles to
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TalneRex.Data;

// The player character. Other concerns of the player live in the Player.<Concern>.cs files beside this one.
public partial class Player : Character
{
    /// <summary>
    /// Every set clamps to 0..max. Listeners get (max, previous, new) only when the clamped value
    /// really changes. For example, with max 100 and value 95, setting 120 stores 100 and fires;
    /// setting 130 after that fires nothing.
    /// </summary>
    [Serializable]
    public class Stat
    {
        public float max = 100f;
        /// <summary>
        /// Assigning _value directly, as the initializers and the float conversion do, skips both
        /// the clamp and the event.
        /// </summary>
        public float _value = 100f;
        public event Action<float, float, float> OnValueChange;

        public float value
        {
            get { return _value; }
            set
            {
                float previous = _value;
                _value = Mathf.Clamp(value, 0f, max);
                if (!Mathf.Approximately(previous, _value))
                    Changed(previous);
            }
        }

        /// <summary>
        /// This is 0 when max is zero or negative, which avoids a division by zero.
        /// </summary>
        public float percent { get { return max > 0f ? _value / max : 0f; } }

        protected virtual void Changed(float inPrevious)
        {
            OnValueChange?.Invoke(max, inPrevious, _value);
        }

        /// <summary>
        /// A null stat reads as 0.
        /// </summary>
        public static implicit operator float(Stat inStat) { return inStat == null ? 0f : inStat._value; }
        /// <summary>
        /// The new stat has the default max of 100, the raw unclamped value and no listeners.
        /// </summary>
        public static implicit operator Stat(float inValue) { return new Stat { _value = inValue }; }
    }

    [Serializable]
    public class StaminaStat : Stat
    {
        [Tooltip("Stamina added once on top of the max, used up first")]
        public float oneTimeAdd;
        /// <summary>
        /// This event hides the base one. Subscribers holding a StaminaStat get the four-argument
        /// event, those holding a Stat get the three-argument one, and Changed raises the base
        /// event first.
        /// </summary>
        public new event Action<float, float, float, float> OnValueChange;

        /// <summary>
        /// The value itself is still clamped by the base setter to max, not to CombinedMax.
        /// </summary>
        public float CombinedMax { get { return max + oneTimeAdd; } }

        protected override void Changed(float inPrevious)
        {
            base.Changed(inPrevious);
            OnValueChange?.Invoke(max, CombinedMax, inPrevious, _value);
        }
    }

    [Serializable]
    public class StatSet
    {
        public Stat _health = new Stat();
        public StaminaStat _stamina = new StaminaStat();
        /// <summary>
        /// Cold, hunger and exhaustion start at 0, while health and stamina start full at 100.
        /// </summary>
        public Stat _cold = new Stat { _value = 0f };
        public Stat _hunger = new Stat { _value = 0f };
        public Stat _exhaustion = new Stat { _value = 0f };

        // Setting from a plain value keeps the stat (its max and listeners) and changes its value.
        public Stat health { get { return _health; } set { _health.value = value; } }
        /// <summary>
        /// There is no setter, so stamina is changed only through its value.
        /// </summary>
        public StaminaStat stamina { get { return _stamina; } }
        public Stat cold { get { return _cold; } set { _cold.value = value; } }
        public Stat hunger { get { return _hunger; } set { _hunger.value = value; } }
        public Stat exhaustion { get { return _exhaustion; } set { _exhaustion.value = value; } }
    }

    [Serializable]
    public class PlayerStats
    {
        public StatSet current = new StatSet();

        /// <summary>
        /// These go straight through the Stat values, so the clamp and the change events still
        /// apply.
        /// </summary>
        public float Health { get { return current.health.value; } set { current.health.value = value; } }
        public float Stamina { get { return current.stamina.value; } set { current.stamina.value = value; } }
        public float Cold { get { return current.cold.value; } set { current.cold.value = value; } }
        public float Hunger { get { return current.hunger.value; } set { current.hunger.value = value; } }
    }

    [Serializable]
    public class Body
    {
        public Transform mouth;
        public List<Stat> actionBlocking = new List<Stat>();
    }

    [Serializable]
    public class MoveSettings
    {
        public float jumpStart;
        [Tooltip("Multiplier on movement speed, lowered by modifiers such as exhaustion")]
        public float speedMultiplier = 1f;
        public List<float> _modifiers = new List<float>();

        /// <summary>
        /// The list holds distinct values, and the multiplier is rebuilt from scratch on every
        /// call. Modifiers 0.2 and 0.5 give 0.8 × 0.5 = 0.4. A modifier of 1 or more gives 0, and a
        /// negative one adds nothing. Two callers adding the same value share a single entry.
        /// </summary>
        public void ApplyModifiers(float inModifier, bool inRemove)
        {
            if (inRemove)
                _modifiers.Remove(inModifier);
            else if (!_modifiers.Contains(inModifier))
                _modifiers.Add(inModifier);

            speedMultiplier = 1f;
            foreach (float m in _modifiers)
                speedMultiplier *= Mathf.Clamp01(1f - m);
        }
    }

    [Serializable]
    public class StaminaState
    {
        public bool staminaDisabled;
        [Tooltip("Stamina a roll costs")]
        public float rollCost = 20f;
        public Player _owner;

        /// <summary>
        /// This is false when there is no owner. It uses &lt; while LowStamina uses &lt;=, so with
        /// rollCost 20 and stamina at exactly 20, LowStamina is true and this is false.
        /// </summary>
        public bool ReachedRollCost { get { return _owner != null && _owner.CurrentStamina < rollCost; } }
    }

    // The player's state machine: which state the player is in, and the values that states blend.
    [Serializable]
    public class StateMachine
    {
        public PlayerStateType current = PlayerStateType.Idle;
        public PlayerStateType previous = PlayerStateType.Idle;
        public bool enabled = true;
        public bool onGround = true;
        public bool injured;
        public bool interacting;
        public float HandAimFactor;
        public float HipHandFactor;
        public float Carrying;
        public Rigidbody Rigidbody;
        public StaminaState Stamina = new StaminaState();
        public Action StateCallback;
        public event Action<PlayerStateType, PlayerStateType> onStateChange;

        public void ChangeState(PlayerStateType inState)
        {
            // Setting the same state raises no event and leaves previous unchanged.
            if (current == inState)
                return;
            previous = current;
            current = inState;
            onStateChange?.Invoke(previous, current);
        }

        public void StartInteraction()
        {
            interacting = true;
            ChangeState(PlayerStateType.Empty);
        }

        // Once the state runs again, whoever waits on the end of the interaction is called back.
        public void Update()
        {
            // The callback is cleared before it runs, so one that queues another callback leaves
            // that one for the next Update. While the machine is disabled, the callback stays
            // pending.
            if (!enabled || StateCallback == null)
                return;
            Action callback = StateCallback;
            StateCallback = null;
            interacting = false;
            callback();
        }
    }

    /// <summary>
    /// Each Awake overwrites this, so the last player to wake wins. OnDestroy clears it only when
    /// it still points to the object being destroyed.
    /// </summary>
    public static Player _instance;

    // The player the game runs with.
    public static Player Instance { get { return _instance; } }
    public static Player Local { get { return _instance; } }

    [Header("Player Stats")]
    public PlayerStats stats = new PlayerStats();
    [Tooltip("How well the player resists getting cold")]
    public Stat ColdResistance = new Stat { _value = 0f };
    [Tooltip("At or below this hp the player is critical")]
    public int criticalHp = 4;
    [Tooltip("Extra hp that is taken before the regular hp")]
    public int hpOverride;
    public bool isGod;
    public bool consumedFood;

    public Body body = new Body();
    public Vector3 velocity;
    public Vector2 _inputAxis;
    public bool _inputEnabled = true;
    public Transform _climbAttachPoint;
    public MoveSettings moveSettings = new MoveSettings();
    public StateMachine state = new StateMachine();

    public Player() { }

    public Player(PlayerData inData)
    {
        _data = inData;
    }

    /// <summary>
    /// This is null when _data is not a PlayerData.
    /// </summary>
    public PlayerData PlayerData { get { return _data as PlayerData; } }

    public PlayerStateType State { get { return state.current; } }

    public int maxHp { get { return Mathf.RoundToInt(stats.current.health.max); } }
    /// <summary>
    /// Health is rounded up here. With criticalHp 4, a health of 4.0 is critical, while 4.5 becomes
    /// 5 and is not.
    /// </summary>
    public int currentTempHp { get { return Mathf.CeilToInt(stats.current.health.value); } }
    public float hpRatio { get { return stats.current.health.percent; } }

    public float CurrentStamina { get { return stats.current.stamina.value; } set { stats.current.stamina.value = value; } }
    public float CacheMaxStamina { get { return stats.current.stamina.CombinedMax; } }
    public float StaminaTime { get { return stats.current.stamina.oneTimeAdd; } }

    /// <summary>
    /// The player is dead only when both health and the override hp are used up.
    /// </summary>
    public override bool IsDead { get { return stats.current.health.value <= 0f && hpOverride <= 0; } }

    public Transform m_transform { get { return transform; } }
    public float velocityMagnitude { get { return velocity.magnitude; } }
    /// <summary>
    /// While input is disabled this reads as zero, but setting still stores the axis.
    /// </summary>
    public Vector2 InputAxis { get { return _inputEnabled ? _inputAxis : Vector2.zero; } set { _inputAxis = value; } }

    public Vector3 Position { get { return transform.position; } }
    public Quaternion Rotation { get { return transform.rotation; } }

    public void SetHP(int inHp)
    {
        stats.current.health.value = inHp;
    }

    public bool IsCritical()
    {
        return currentTempHp <= criticalHp;
    }

    public bool LowStamina()
    {
        return CurrentStamina <= state.Stamina.rollCost;
    }

    partial void AwakeHud();
    partial void AwakeClimb();
    partial void UpdateClimb();
    partial void AwakeMovement();
    partial void UpdateMovement();
    partial void AwakeLocomotion();
    partial void UpdateLocomotion();
    partial void AwakePendulum();
    partial void UpdatePendulum();
    partial void AwakeEquipment();
    partial void UpdateCamera();
    partial void AwakeController();
    partial void UpdateController();
    partial void AwakeAim();
    partial void UpdateAim();
    partial void AwakeWorld();
    partial void UpdateSequence();
    partial void AwakeCamp();
    partial void UpdateCamp();
    partial void UpdateTriggers();
    partial void UpdateAttack();
    partial void AwakeStateBehaviours();

    public override void Awake()
    {
        // The instance and the stamina owner are set before any hook runs, so the hooks can
        // already reach them.
        _instance = this;
        state.Stamina._owner = this;
        if (state.Rigidbody == null)
            state.Rigidbody = GetComponent<Rigidbody>();
        AwakeHud();
        AwakeClimb();
        AwakeMovement();
        AwakeLocomotion();
        AwakePendulum();
        AwakeEquipment();
        AwakeController();
        AwakeAim();
        AwakeWorld();
        AwakeCamp();
        base.Awake();
        AwakeStateBehaviours();
    }

    public override void Update()
    {
        // The move stick as the behaviours read it; one that sets the axis itself, later in the frame, wins for that frame.
        Vector3 stick = _physicsCharacter.UnityInputStick;
        // The stick lies on the ground plane, so its z becomes the axis's y.
        _inputAxis = new Vector2(stick.x, stick.z);
        runHorizontalBlend = stick.x;
        runForwardBlend = stick.z;
        // Rotating by the camera's yaw makes the stick relative to the camera; with no camera it
        // stays in world axes.
        joystickCameraDirection = CameraController != null ? CameraController.GetYRotation() * stick : stick;
        base.Update();
        UpdateClimb();
        UpdateMovement();
        UpdateLocomotion();
        UpdatePendulum();
        UpdateCamera();
        UpdateController();
        UpdateAim();
        UpdateSequence();
        UpdateCamp();
        UpdateTriggers();
        UpdateAttack();
        // Running last means a callback queued by any earlier step fires in the same frame.
        state.Update();
    }

    public override void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
        base.OnDestroy();
    }
}

public enum PlayerStateType
{
    Idle,
    DefaultMove,
    /// <summary>
    /// StartInteraction puts the machine into this state.
    /// </summary>
    Empty,
    Climbing,
    Roll,
    Dash,
    Melee,
    Range,
    Dead,
    SlantFall
}

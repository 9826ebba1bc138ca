/*
 * Holds the grappling hook's tuning values, sounds and a three-state mode: Idle, ShootingTowards
 * and Moving. IsOn is true in either active state. CancelTowards and CancelMove each return the
 * hook to Idle only from their own state, so neither one interrupts the other. When standNet is
 * set, Awake puts a disabled copy of the fire effect under ropeStart. OnFireParticleSystem then
 * finds its particle system inside that copy on first use.
 */
using TalneRex.Data;
using TalneRex.Manager;
using PoolNames;
using UnityEngine;

using ParticleSystem = UnityEngine.ParticleSystem;

public class GrapplingHook : RangedWeapon
{
    [Header("Grappling Hook Settings")]
    public Transform     ropeStart;
    public float         maxDistance               = 15;
    public float         pullSpeed                 = 10;
    public GameObject    onFireFX;
    public float         shootSpeed                = 10;
    public float         ropeReelBackSpeed         = 20;
    public int           ropePointCount            = 5;
    public GameObject    ropePrefab;
    public bool          debugPickup;
    [Tooltip("Give the hook its own fire effect under the rope start")]
    public bool          standNet;
    [Tooltip("Coins given for a kill with the thrown hook")]
    public int           KillGrapplingHookThrowBonus;
    public Charge        _charge                   = new Charge();
    public bool          _reelIn;

    [System.Serializable]
    public class Charge
    {
        [Tooltip("Seconds the shot takes to fly out at full power")]
        public float maxPowerTime;
        [Tooltip("How far the idle hook reaches around it")]
        public float maxIdleSpread;
    }


    [Header("Sounds")]
    public PoolNames.MasterAudioSound fire;
    public PoolNames.MasterAudioSound pull;
    public PoolNames.MasterAudioSound aim;

    public SRGrapplingHook         _sdRecord;
    public GrapplingHookData       _data;
    public ParticleSystem          _onFireParticleSystem;

    public enum State
    {
        Idle,
        ShootingTowards,
        Moving
    }

    public State _grapplingHookState;

    public State GrapplingHookState => _grapplingHookState;

    public bool IsOn => _grapplingHookState != State.Idle;

    public override ItemType Type => ItemType.Mobility;

    // Stop shooting the hook towards its target.
    public void CancelTowards()
    {
        // Does nothing while the hook is Moving or Idle.
        if (_grapplingHookState == State.ShootingTowards)
            _grapplingHookState = State.Idle;
    }

    // Stop pulling the player along the rope.
    public void CancelMove()
    {
        // Does nothing while the hook is shooting out or Idle.
        if (_grapplingHookState == State.Moving)
            _grapplingHookState = State.Idle;
    }

    public GrapplingHookData Data => _data != null ? _data : _data = base.Data as GrapplingHookData;

    /// <summary>
    /// Looked up once and then cached. After Awake with standNet set, onFireFX refers to the copy,
    /// so the particle system is found inside that copy.
    /// </summary>
    public ParticleSystem OnFireParticleSystem => _onFireParticleSystem != null ? _onFireParticleSystem : _onFireParticleSystem = onFireFX.GetComponentInChildren<ParticleSystem>();

    public override void ProcessStaticID()
    {
        base.ProcessStaticID();
        
        _sdRecord = StaticDataManager.GetItemData<SRGrapplingHook>(staticDataID);
    }

    public override void ResetData(ObjectData inData)
    {
        base.ResetData(inData);

        // Clearing the cache makes the next Data read re-cast the new base data.
        _data = default;
    }

    /// <summary>
    /// An empty override, so the base class Start does not run for the hook.
    /// </summary>
    public override void Start()
    {
    }
    
    public override void Awake()
    {
        base.Awake();
        
        Debug.Log("Awake Grapple");

        if (standNet == true)
        {
            // The field is replaced by the copy, parented to ropeStart. Later changes then act on
            // the copy and leave the assigned object as it was.
            onFireFX = Instantiate(onFireFX, ropeStart);
            onFireFX.SetActive(false);
        }
    }

    public override void OnEnterEquipped()
    {
        base.OnEnterEquipped();
    }

    public override void OnExitEquipped()
    {
        base.OnExitEquipped();
    }
}

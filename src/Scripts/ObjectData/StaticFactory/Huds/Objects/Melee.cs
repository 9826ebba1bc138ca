/*
 * Drives a held melee weapon on top of the item durability logic. The damage array's multiplier
 * comes from MeleeData damage and the player's stats, and Start sets the sweep's raycast axis from
 * the attack type. Each hit reported by the fragile effect or the material lowers durability by
 * one. After a swing, ResetDamageAndTrail uses the nearest continuous collision, or the last
 * recorded hit, to place the bleeding effect, then clears the swing data. When the weapon breaks,
 * it is removed from the belt and the player's skill state is kept across the destroy.
 */
using DG.Tweening;
using TalneRex.Data;
using UnityEngine;

public class Melee : InteractableItem
{
    [Header("Melee Weapon Settings")] public Player.MeleeAttackType attackType;
    [Tooltip("The speed of the melee animation. 1 is default speed.")]
    public float attackAnimationSpeed = 1;
    public float recoilSpeedModifier = 1f;
    [Range(0f, 20f)]
    [Tooltip("How Heavy the weapon is in kg, the heavier the better it is at performing knockback.")]
    public float weaponMass;
    /// <summary>
    /// Its multiplier is set by SetDamage and reset to raw Data.damage in Start. Its collision
    /// lists are cleared after each swing.
    /// </summary>
    public MeleeWeaponPointArraySweepHit damageArray;
    public PoolNames.MasterAudioSound swingSound;

    public XftWeapon.XWeaponTrail trail;
    public TouchReactTrail touchReactTrail;
    public bool performCritOnLastHit;
    
    public const float MinForceScale = 1f;
    public const float MaxForceScale = 15f;
    public const float ForceScale = 5f;
    public const float UpwardForceScale = 1f;
    
    public SRMelee _sdRecord;
    public MeleeData _data;

    // The crosshair the HUD shows while this weapon is held.
    public string dynamicCrosshairID;
    public Color crosshairColor = Color.white;
    public float dynamicCrosshairSpeed;
    public float dynamicCrosshairLength;

    public MeleeData Data
    {
        get { return _data; }
    }

    /// <summary>
    /// base.Awake runs first and leaves the object inactive. Collision wear is then turned off for
    /// the weapon.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        // Don't want to apply durability for weapons
        willDamageFromCollision = false;
    }

    /// <summary>
    /// Collision wear is turned off again at each strike. The constraint counter runs only during
    /// procedural attacks.
    /// </summary>
    public void OnStrike()
    {
        // If the weapon collided with something else on strike onCollision is called we don't want to apply durability.
        willDamageFromCollision = false;

        if (Player.Instance.ProceduralAttackingActive == true)
        {
            Player.Instance.ConstraintCounter();
        }
    }

    // A hit on a fragile effect or a material wears the weapon.
    public void OnHit(RaycastHit inHit)
    {
        if (Data != null)
            Data.Durability -= 1f;
    }

    /// <summary>
    /// Takes a fresh base setting each call. multiplier = (damage + 3) + damage * inMultiplier:
    /// damage 4 with inMultiplier 1 gives 7 + 4 = 11.
    /// </summary>
    public void SetDamage(float inMultiplier = 1f)
    {
        Data.damageArraySetting = damageArray.ReturnBaseSetting();
        damageArray.NewDamageArraySetting(Data.damageArraySetting);
        damageArray.multiplier = (Data.damage + 3) + (Data.damage * inMultiplier);
    }

    /// <summary>
    /// The multiplier passed is (totalStats + 3) * gear effect. totalStats 2 and gear 1.5 give 7.5,
    /// so damage 4 yields 7 + 30 = 37.
    /// </summary>
    public override void OnEnterEquipped()
    {
        if (Player.Instance.m_animator != null)
        {
            Player.Instance.m_animator.SetBool("UseTwoHands", false);
            Player.Instance.m_animator.SetInteger("Handle_IK", 10);
        }

        SetDamage(
            ((Player.Instance.totalStats + 3) *
             Player.Instance.TotalStatEffectGear()));
        trail.Emit = false;
        if (Player.Instance.m_animator != null)
            Player.Instance.m_animator.speed = attackAnimationSpeed;
    }

    public override void OnExitEquipped()
    {
        damageArray._doAttack = false;
        base.OnExitEquipped();
    }

    /// <summary>
    /// The melee record is fetched by staticDataID once and cached in this class's own field.
    /// </summary>
    public override void ProcessStaticID()
    {
        if (_sdRecord == null)
        {
            _sdRecord = TalneRex.Manager.StaticDataManager.GetItemData<SRMelee>(staticDataID);
        }

        ObjectDataSetup.SetupObject(Data, this);
    }

    /// <summary>
    /// A non-null inData must be MeleeData, or the cast throws. Damage is set up before the base
    /// reset runs.
    /// </summary>
    public override void ResetData(ObjectData inData)
    {
        if (ReferenceEquals(inData, null))
        {
            _data = new MeleeData();
        }
        else
        {
            _data = (MeleeData) inData;
        }

        SetDamage();
        base.ResetData(inData);
    }

    /// <summary>
    /// The crosshair fields are overwritten here every time. The multiplier goes back to raw
    /// Data.damage until the next SetDamage. Slash sweeps on Z, Thrust on X and Bludgeon on Y; any
    /// other attack type keeps the existing axis.
    /// </summary>
    public override void Start()
    {
        base.Start();
        dynamicCrosshairID = "Namida_Crosshair_Melee";
        crosshairColor = Color.white;
        dynamicCrosshairSpeed = 8;
        dynamicCrosshairLength = 300;
        damageArray.multiplier = Data.damage;
        damageArray.fragileEffect.OnHit += OnHit;
        damageArray.material.OnHit += OnHit;

        if (attackType == Player.MeleeAttackType.Slash)
        {
            touchReactTrail.enable_Z_Axis = true;
            damageArray.raycastDirection = Direction.Z;
        }
        else if (attackType == Player.MeleeAttackType.Thrust)
        {
            touchReactTrail.enable_Z_Axis = false;
            damageArray.raycastDirection = Direction.X;
        }
        else if (attackType == Player.MeleeAttackType.Bludgeon)
        {
            touchReactTrail.enable_Z_Axis = false;
            damageArray.raycastDirection = Direction.Y;
        }
    }

    /// <summary>
    /// Stops the trail and restores animator speed.
    /// </summary>
    public void ResetDamageAndTrail()
    {
        trail.Emit = false;
        trail.Activated = false;
        Player.Instance.WeaponTrail = null;
        Player.Instance.RemoveTrailRenderer = false;
        Player.Instance.m_animator.speed = 1;

        var useHitPoint = false;
        var damagePoint = Vector3.zero;
        var damageNormal = Vector3.zero;

        // Keeps the continuous collision nearest the player. The first entry is always taken,
        // because closest starts at -1 and then holds Time.time only as a flag, and later entries
        // win only if they are closer. ContPerform.Max means nothing was found.
        var useCon = false;
        var len = damageArray.ContCollisions.Count;
        if (len > 0)
        {
            var closest = -1f;
            var dif = 0f;
            var count = 0;
            var _trackedC = ContPerform.Max;
            while (count < len)
            {
                var con = damageArray.ContCollisions[count];
                var dif1 = Vector3.Distance(con.hit.point,
                    Player.Instance.transform.position);
                if (closest == -1 || dif1 < dif)
                {
                    closest = Time.time;
                    dif = dif1;
                    _trackedC = con;
                }

                count++;
            }

            if (_trackedC != ContPerform.Max)
            {
                useCon = true;
                useHitPoint = true;
                damagePoint = _trackedC.hit.point;
                damageNormal = Vector3.zero;
            }
        }

        // With no continuous hit, the last recorded hit point is used only if it is non-zero and
        // lostHitPosition is at least hittingCount.
        if (useCon == false)
        {
            if (Data.lastHitPoint != Vector3.zero && Data.lostHitPosition >= Data.hittingCount)
            {
                useHitPoint = true;
                damagePoint = Data.lastHitPoint;
                damageNormal = Data.total;
            }
        }

        Player.Instance.BleedingEffect(useHitPoint, damagePoint, damageNormal);

        // Clears the swing data so the next swing starts empty.
        damageArray._weaponCollider = null;
        damageArray.AllHits = new RaycastHit[0];
        damageArray.ContCollisions.Clear();

        Data.hittingCount = 0;
        Data.lastHitPoint = Vector3.zero;
        Data.total = Vector3.zero;
        if (Player.Instance != null)
        {
            Player.Instance.PlayerSpeedMultipliers = 1;
        }

        Player.Instance.SteamAchievements();
    }

    /// <summary>
    /// Records the player's skill flag and stat index, removes this weapon from the belt by its
    /// record id, runs the base destruction, then restores both values. The belt is marked dirty
    /// with no selected index.
    /// </summary>
    public override void DestroyFromDurability(bool fire)
    {
        var currentHasSkill = Player.Instance.HasSkill;
        var currentStatUsingIndex = Player.Instance.CurrentStatUsingIndex;

        Player.Instance.RemoveNamedItemFromBelt(SDRecord == null ? "" : SDRecord.id);

        base.DestroyFromDurability(fire);

        Player.Instance.HasSkill = currentHasSkill;
        Player.Instance.CurrentStatUsingIndex = currentStatUsingIndex;
        
        if (Player.Instance != null)
        {
            Player.Instance.toolBeltDataDirty = true;
            Player.Instance.toolBeltSlotsDataDirty = true;
            Player.Instance.lastToolBeltIndex = -1;
        }
        
    }
}

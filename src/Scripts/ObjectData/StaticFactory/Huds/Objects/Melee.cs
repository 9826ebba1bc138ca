using DG.Tweening;
using TalneRex.Data;
using TalneRex.Data.shared;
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

    public MeleeData Data
    {
        get { return _data; }
    }

    public override void Awake()
    {
        base.Awake();
        // Don't want to apply durability for weapons
        willDamageFromCollision = false;
    }

    public void OnStrike()
    {
        // If the weapon collided with something else on strike onCollision is called we don't want to apply durability.
        willDamageFromCollision = false;

        if (_playerGO._playerControllerWrapper.ProceduralAttackingActive == true)
        {
            _playerGO._playerControllerWrapper._armController.ConstraintCounter();
        }
    }

    public void SetDamage(float inMultiplier = 1f)
    {
        Data.damageArraySetting = damageArray.ReturnBaseSetting();
        damageArray.NewDamageArraySetting(Data.damageArraySetting);
        damageArray.multiplier = (Data.damage + 3) + (Data.damage * inMultiplier);
    }

    public override void OnEnterEquipped()
    {
        if (_playerGO._playerControllerWrapper._animator_StateController._anim != null)
        {
            _playerGO._playerControllerWrapper._animator_StateController._anim.SetBool("UseTwoHands", false);
            _playerGO._playerControllerWrapper._animator_StateController._anim.SetInteger("Handle_IK", 10);
        }

        SetDamage(
            ((_playerGO._playerControllerWrapper._playerController4_Script.totalStats + 3) *
             _playerGO._gear.TotalStatEffectGear()));
        trail.Emit = false;
        _playerGO._playerControllerWrapper._animator_StateController._cachedSpeedMultiplier = attackAnimationSpeed;
    }

    public override void OnExitEquipped()
    {
        damageArray._doAttack = false;
        base.OnExitEquipped();
    }

    public override void ProcessStaticID()
    {
        if (_sdRecord == null)
        {
            ObjectDataSetup.SetupObject(Data, this);
        }
        else
        {
            _sdRecord = (SRMelee) StaticData.GetRecord(staticDataID);
        }
    }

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

    public void ResetDamageAndTrail()
    {
        trail.Emit = false;
        trail.Activated = false;
        _playerGO._playerControllerWrapper.WeaponTrail = null;
        _playerGO._playerControllerWrapper.RemoveTrailRenderer = false;
        _playerGO._playerControllerWrapper._animator_StateController._cachedSpeedMultiplier = 1;

        var useHitPoint = false;
        var damagePoint = Vector3.zero;
        var damageNormal = Vector3.zero;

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
                    _playerGO._playerControllerWrapper.DetectionOrigin.position);
                if (closest == -1 || dif1 < dif)
                {
                    closest = Time.time;
                    dif = dif1;
                }
                else
                {
                    _trackedC = con;
                    break;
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

        if (useCon == false)
        {
            if (Data.lastHitPoint != Vector3.zero && Data.lostHitPosition >= Data.hittingCount)
            {
                useHitPoint = true;
                damagePoint = Data.lastHitPoint;
                damageNormal = Data.total;
            }
        }

        _playerGO._setting.BleedingEffect(useHitPoint, damagePoint, damageNormal);

        damageArray._weaponCollider = null;
        damageArray.AllHits = new RaycastHit[0];
        damageArray.ContCollisions.Clear();

        Data.hittingCount = 0;
        Data.lastHitPoint = Vector3.zero;
        Data.total = Vector3.zero;
        if (_playerGO._playerControllerWrapper != null)
        {
            _playerGO._playerControllerWrapper.PlayerSpeedMultipliers = 1;
        }

        _playerGO._setting.SteamAchievements();
    }

    public override void DestroyFromDurability(bool fire)
    {
        var currentHasSkill = _playerGO._gear.HasSkill;
        var currentStatUsingIndex = _playerGO._gear.CurrentStatUsingIndex;

        var tt = _playerGO._playerControllerWrapper;
        tt._toolBeltManager.RemoveNamedItemFromBelt(SDRecord == null ? "" : SDRecord.strID);

        base.DestroyFromDurability(fire);

        _playerGO._gear.HasSkill = currentHasSkill;
        _playerGO._gear.CurrentStatUsingIndex = currentStatUsingIndex;
        
        if (_playerGO._hud._playerHUD != null)
        {
            _playerGO._hud._playerHUD._playerMenuHUD._inventoryManagementHUD.toolBeltDataDirty = true;
            _playerGO._hud._playerHUD._playerMenuHUD._inventoryManagementHUD.toolBeltSlotsDataDirty = true;
            _playerGO._hud._playerHUD._playerMenuHUD._inventoryManagementHUD.lastToolBeltIndex = -1;
        }
        
    }
}

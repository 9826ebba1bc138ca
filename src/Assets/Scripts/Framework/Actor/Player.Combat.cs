using System.Collections;
using UnityEngine;

// The player's side in fights, its shield and how hits push it back.
public partial class Player
{
    [System.Serializable]
    public class PushBack
    {
        [Tooltip("Force of one point of damage")]
        public float forcePerDamage = 0.05f;
        [Tooltip("The player's weight against being knocked flying")]
        public float weight = 1f;

        // Above 1 the hit knocks the player flying.
        public float CalcFlyForce(Actor inTarget, float inDamage)
        {
            float weightScale = weight > 0f ? weight : 1f;
            return Mathf.Abs(inDamage) * forcePerDamage / weightScale;
        }
    }

    public PushBack PushBackCharacter = new PushBack();
    [Tooltip("Seconds a melee swing lasts at the weapon's attack speed 1")]
    public float meleeSwingTime = 0.5f;

    public Shield Shield { get { return GetComponentInChildren<Shield>(); } }

    public override FactionEnum Faction { get { return FactionEnum.Player; } }

    // The player's health is its stats' health; the override hp is used up first.
    public override float AffectHealth(float inAmount, Vector3 inPosition, Vector3 inEulerAngle, Transform hit = null, OnHitType inHitType = OnHitType.Ignore, bool inTriggerOnHit = true, bool inDrown = false, bool inIgnoreKnockDown = false)
    {
        if (IsDead || (inAmount < 0f && (invincible || isGod)))
            return 0f;
        inAmount = ModifyAffectHealth(inAmount * AreaDamageMultiplierFor(hit, inHitType, inAmount));
        if (inAmount < 0f && hpOverride > 0)
        {
            int absorbed = Mathf.Min(hpOverride, Mathf.CeilToInt(-inAmount));
            hpOverride -= absorbed;
            inAmount = Mathf.Min(0f, inAmount + absorbed);
        }
        float before = stats.Health;
        stats.Health = before + inAmount;
        if (inAmount < 0f && inTriggerOnHit)
            SpawnHitEffect(inPosition, inEulerAngle, inHitType);
        if (before > 0f && IsDead)
            OnZeroHealth();
        return stats.Health - before;
    }

    // The attack input works the weapon in hand: a melee weapon swings; the bow draws while it is held and looses when let go;
    // the grappling hook aims while it is held and fires at what the camera aims at when let go. An empty hand takes up the
    // weapon linked for the attack equipment chosen (one started with or picked up).
    partial void UpdateAttack()
    {
        if (itemModel == null && !IsDead)
            HoldLinkedWeapon();
        if (_controls == null || itemModel == null || IsDead)
            return;
        InControl.PlayerAction attack = _controls.GeneralAction.Attack;
        Item held = itemModel.GetComponent<Item>();
        if (held is Melee melee)
        {
            if (attack.WasPressed && state.current != PlayerStateType.Melee)
                StartCoroutine(MeleeSwing(melee));
        }
        else if (held is Range bow)
        {
            RangeLogic bowLogic = bow.GetComponent<RangeLogic>();
            bowLogic._providedInput.aim = attack.IsPressed;
            if (attack.WasReleased && bowLogic.NockArrow)
                bowLogic.FireArrow();
        }
        else if (held is GrapplingHook hook)
        {
            GrapplingHookLogic hookLogic = GetComponentInChildren<GrapplingHookLogic>();
            hookLogic._grapplingHook = hook;
            hookLogic.Aim = attack.IsPressed;
            if (attack.WasReleased)
                hookLogic.FireGrapplingHook();
        }
    }

    // One swing: the player is in the melee state and the weapon's damage array sweeps until the swing is over.
    public IEnumerator MeleeSwing(Melee inMelee)
    {
        PlayerStateType before = state.current;
        state.ChangeState(PlayerStateType.Melee);
        inMelee.damageArray._doAttack = true;
        yield return new WaitForSeconds(meleeSwingTime / inMelee.attackAnimationSpeed);
        inMelee.damageArray._doAttack = false;
        state.ChangeState(before);
    }
}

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
}

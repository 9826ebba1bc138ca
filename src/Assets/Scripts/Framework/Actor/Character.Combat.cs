using System.Collections.Generic;
using NodeCanvas.Framework;
using UnityEngine;

// Invincibility, damage by area and death of a character.
public partial class Character
{
    [System.Serializable]
    public class RigidConstraints
    {
        public Rigidbody rigidbody;
        public RigidbodyConstraints constraints;
        public RigidbodyConstraints _original;
        public bool _applied;

        public void Apply()
        {
            if (rigidbody == null || _applied)
                return;
            _original = rigidbody.constraints;
            rigidbody.constraints = constraints;
            _applied = true;
        }

        public void Reset()
        {
            if (rigidbody != null && _applied)
                rigidbody.constraints = _original;
            _applied = false;
        }
    }

    // One side of the fight and the characters on it.
    [System.Serializable]
    public class FactionInfo
    {
        public FactionEnum factionId = FactionEnum.Enemy;
        [System.NonSerialized]
        public List<Character> allies = new List<Character>();
    }

    [Tooltip("Which side this character is on")]
    public FactionInfo factionInfo = new FactionInfo();

    // The shared info of the side this character joined.
    [HideInInspector]
    public FactionInfo _factionInfo;

    public static readonly Dictionary<FactionEnum, FactionInfo> _factions = NewFactions();

    static Dictionary<FactionEnum, FactionInfo> NewFactions()
    {
        Dictionary<FactionEnum, FactionInfo> factions = new Dictionary<FactionEnum, FactionInfo>();
        foreach (FactionEnum f in System.Enum.GetValues(typeof(FactionEnum)))
            factions[f] = new FactionInfo { factionId = f };
        return factions;
    }

    public override FactionEnum Faction { get { return factionInfo.factionId; } set { factionInfo.factionId = value; } }

    public Animator _animator { get { return m_animator; } set { m_animator = value; } }

    public NavMeshAgentController NavMeshAgentController { get { return GetComponent<NavMeshAgentController>(); } }
    public UnityEngine.AI.NavMeshAgent NavMeshAgent { get { return GetComponent<UnityEngine.AI.NavMeshAgent>(); } }
    public MovementController MovementController { get { return GetComponent<MovementController>(); } }
    public AIController AIController { get { return GetComponent<AIController>(); } }

    public bool IsNPC { get { return !(this is Player); } }

    [Tooltip("The weapon item this character holds")]
    public Item currentWeaponItem;

    [HideInInspector]
    public bool _onHitTriggerCheck;

    // An animator state allows the on hit reaction only inside its window.
    public void SetOnHitTriggerCheck(bool inCheck)
    {
        _onHitTriggerCheck = inCheck;
    }

    // Inside the window, a hit smaller than a threshold plays the on hit (or large on hit) trigger.
    public override void TriggerOnHit(float inDamage)
    {
        if (m_animator == null || inDamage <= 0f || !_onHitTriggerCheck || IsDead)
            return;
        if (useOnHitTrigger && inDamage < onHitThreshold && !string.IsNullOrEmpty(animatorStringOnHitTrigger))
            m_animator.SetTrigger(animatorStringOnHitTrigger);
        else if (useOnHitLargeTrigger && inDamage < onHitLargeThreshold && !string.IsNullOrEmpty(animatorStringOnHitLargeTrigger))
            m_animator.SetTrigger(animatorStringOnHitLargeTrigger);
    }

    [Tooltip("Constraints applied to a rigidbody while this character lives, put back when it is destroyed")]
    public RigidConstraints customRigidConstraints;

    [HideInInspector]
    public bool _doDeath;

    public bool IsKnockedDown { get { return KnockedDown; } }

    // A character that ran out of health is removed rather than kept for later.
    public bool ShouldDespawn { get { return _doDeath; } }

    public void SetInvincible(bool inInvincible)
    {
        invincible = inInvincible;
        if (!inInvincible)
            _invincibleTime = 0f;
    }

    // Removes the character: through its death (effects, onDeath) or, when inSilent, without.
    public void Kill(bool inSilent)
    {
        if (!inSilent)
            Destroy();
        if (gameObject != null)
            Object.Destroy(gameObject);
    }

    // The multiplier of the area of the body that was hit, for this kind of hit.
    public override float AreaDamageMultiplierFor(Transform inHit, OnHitType inHitType, float inAmount)
    {
        if (inHit == null || damageMultipliers == null)
            return 1f;
        foreach (AreaDamageMultiplier area in damageMultipliers)
        {
            if (area == null || area.transform == null || !inHit.IsChildOf(area.transform))
                continue;
            if (area.hitType != OnHitType.Ignore && area.hitType != inHitType)
                continue;
            return area.Apply(inAmount);
        }
        return 1f;
    }

    protected override void OnZeroHealth()
    {
        _doDeath = true;
        if (m_animator != null && !string.IsNullOrEmpty(onDeathAnimatorBool))
            m_animator.SetBool(onDeathAnimatorBool, true);
        if (_blackboard != null && !string.IsNullOrEmpty(bvBoolDespawn))
            _blackboard.SetVariableValue(bvBoolDespawn, true);
        base.OnZeroHealth();
    }
}

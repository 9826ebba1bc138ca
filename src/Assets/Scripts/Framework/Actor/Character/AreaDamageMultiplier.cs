using TalneRex.Narrative;
using UnityEngine;

public partial class Character
{
    [System.Serializable]
    public class AreaDamageMultiplier
    {
        public Transform transform;
        public float damageMultiplier;
        public Actor.OnHitType hitType;

        [Header("Breakable Multiplier")]
        [Tooltip("If damage is below this threshold the item pops off and breaks. Threshold needs to be under 0 for this to take effect")]
        public float dmgThreshold;
        public float beforeBreakDamageMultiplier;
        public Rigidbody breakRb;
        public Vector3 localForceOnBreak;
        public Vector3 localTorqueOnBreak;
        public float overrideArrowBreakChance;

        [HideInInspector]
        public bool brokeDamageThreshold;
        [HideInInspector]
        public Vector3 startLocalPos;
        [HideInInspector]
        public Quaternion startLocalRot;
        [HideInInspector]
        public Transform startParent;
    }
}

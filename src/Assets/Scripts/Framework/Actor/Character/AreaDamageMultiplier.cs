/*
 * Scales damage for one body area, with an optional part that breaks off. With a negative
 * dmgThreshold, hits that stay above it use beforeBreakDamageMultiplier. The first hit at or below
 * the threshold detaches the part's rigidbody and records its parent and local pose, after which
 * damageMultiplier applies.
 */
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

        // The multiplier for this hit; a hit below the threshold breaks the part off first.
        public float Apply(float inAmount)
        {
            // For example, with a threshold of -30, a hit of -20 uses the pre-break multiplier,
            // while -40 breaks the part.
            if (dmgThreshold >= 0f || brokeDamageThreshold)
                return damageMultiplier;
            if (inAmount > dmgThreshold)
                return beforeBreakDamageMultiplier;
            brokeDamageThreshold = true;
            if (breakRb != null)
            {
                // Records the part's parent and local pose from before it was detached.
                startParent = breakRb.transform.parent;
                startLocalPos = breakRb.transform.localPosition;
                startLocalRot = breakRb.transform.localRotation;
                breakRb.transform.SetParent(null, true);
                breakRb.isKinematic = false;
                breakRb.AddRelativeForce(localForceOnBreak, ForceMode.Impulse);
                breakRb.AddRelativeTorque(localTorqueOnBreak, ForceMode.Impulse);
            }
            return damageMultiplier;
        }
    }
}

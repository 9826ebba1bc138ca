using UnityEngine;

// Moves of the player's body that cost or give stats.
public partial class Player
{
    public partial class RigidbodyExpanded
    {
        public void DoMove(Vector3 inVelocity, StatChangeData inStamina)
        {
            impact += inVelocity * Time.deltaTime;
            if (!staminaPaused && inStamina != null)
                _owner.CurrentStamina -= inStamina.value * Time.deltaTime;
        }

        // Jumps with the given upward velocity.
        public void DoJump(float inHeightVelocity, object inSource, float inScale, bool inFree, StatChangeData inStamina)
        {
            Vector3 inVelocity = Vector3.up * inHeightVelocity;
            _owner.velocity = inVelocity * inScale;
            _owner.targetVelocity = new Vector3(_owner.targetVelocity.x, 0f, _owner.targetVelocity.z);
            AddImpact(inVelocity, inScale);
            if (!inFree && !staminaPaused && inStamina != null)
                _owner.CurrentStamina -= inStamina.value;
        }

        public void DoHeal(int inAmount, StatChangeData inData)
        {
            _owner.stats.current.health.value += inAmount;
        }

        // Sets the extra hp that is taken before the regular hp.
        public void DoHealOverride(int inAmount, StatChangeData inData)
        {
            _owner.hpOverride = inAmount;
        }
    }
}

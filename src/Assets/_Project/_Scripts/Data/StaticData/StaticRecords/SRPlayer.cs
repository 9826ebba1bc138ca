/*
 * Holds the tuning values for the player character, on top of everything SRCharacter carries:
 * upper limits for stamina, exhaustion, hunger and cold, how the totem upgrade works, where the
 * raven pet prefab is found, and whether weapons and outfits change one at a time. It is a plain
 * serializable data record with no behaviour of its own.
 */
using Sirenix.OdinInspector;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Data
{
    [System.Serializable]
    public class SRPlayer : SRCharacter
    {
        [Tooltip("The maximun stamina this player can have")]
        public float staminaMax;
        [Tooltip("The maximun exhaustion this player can have")]
        public float exhaustionMax;
        [Tooltip("The maximun hunger this player can have")]
        public float hungerMax;
        [Tooltip("The maximun cold this player can have")]
        public float coldMax;
        [Tooltip("How many totems are required to upgrade.")]
        public int totemAmountForUpgrade;
        [Tooltip("How much stamina is gained from totem upgrade")]
        public float totemStaminaGainAmount;
        [Tooltip("How much health is gained from totem upgrade")]
        public float totemHealthGainAmount;
        [Tooltip("Raven pet prefab path")]
        public string ravenPetPrefabPath;
        [Tooltip("Weapons and outfits are changed one at a time")]
        public bool hasAttackLimiter;
    }
}

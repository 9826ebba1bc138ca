/*
 * Holds one static, process-wide set of player stat tuning values, grouped into serializable
 * classes so they can be filled from serialized data.
 */
using System;

namespace TalneRex
{
    // Tuning values of the player's stats that the HUD draws with.
    public static class Tweak
    {
        [Serializable]
        public class StaminaTweak
        {
            public float overrideIncrement = 0.01f;
            public float safeStamina;
        }

        [Serializable]
        public class PlayerStatsTweak
        {
            public StaminaTweak stamina = new StaminaTweak();
            public float baseHealth = 100f;
            public float baseStamina = 100f;
            public float moveSpeedMod;
            public float globalDamageMod = 1f;
            public float swordDamageMod = 1f;
            public float axeDamageMod = 1f;
            public float hammerDamageMod = 1f;
            public float spearDamageMod = 1f;
            public float rangedDamageMod = 1f;
        }

        /// <summary>
        /// A single shared instance: a change made through it is seen by every reader in the
        /// process.
        /// </summary>
        public static PlayerStatsTweak playerStats = new PlayerStatsTweak();
    }
}

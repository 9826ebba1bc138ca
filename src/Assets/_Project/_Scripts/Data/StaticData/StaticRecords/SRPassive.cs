/*
 * A serializable passive record holding an ID, a value, a type, a current and maximum amount, a
 * granted free action, and a duration for temporary passives.
 */
using System;

namespace TalneRex.Data
{
    [Serializable]
    public class SRPassive
    {
        /// <summary>
        /// Unity stores enum fields by number, so reordering these changes saved records.
        /// </summary>
        public enum ActiveItem
        {
            FreeClimb,
            FreeRoll,
            FreeLedgeHang,
            FreeDodge,
            FreeJump,
            FreePunchParry,
            FreeStone,
            FreeHooked
        }

        public string id;
        public float value;
        public PassiveType type;
        public float amount;
        public float maxAmount;
        public ActiveItem activeType;
        public bool isTemporary;
        public float duration;
        public bool refreshesDuration;
    }
}

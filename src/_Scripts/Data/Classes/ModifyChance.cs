using System;

namespace TalneRex.Data
{
    /// <summary>
    /// Something that changes a spawn chance: the difficulty value by ID, else a flat percent.
    /// </summary>
    [Serializable]
    public class ModifyChance
    {
        [UnityEngine.Tooltip("The ID of the per-difficulty percent in the difficulty table")]
        public string difficultyID;
        [UnityEngine.Tooltip("The percent to add when the difficulty table has no value")]
        public float percentAdd;
    }
}

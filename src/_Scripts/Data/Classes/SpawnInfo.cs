using TalneRex.Manager;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Data
{
    [System.Serializable]
    public class SpawnInfo
    {
		[Header("From Category")]
        [Tooltip("What sub-category we want to spawn from")]
        public SubCategory spawnSubCategory;

        [Tooltip("What ratings we want to spawn. Higher means better object.")]
        [EnumFlag]
        public RatingFlag ratings;

        [Header("From Specific ID")]
        [Tooltip("What type of object want to spawn")]
        public StaticDataType spawnObjectType;
        [Tooltip("The static data ID of the object we want to spawn")]
        public string spawnObjectID;

        [Header("Specific Sub Type")]
        [Tooltip("Variations on the same character, Undead uses this for Melee and Ranged as CharacterData.SubType.")]
        public int blackboardType;

        [Header("Grouping")]
        [Tooltip("We want to use this spawner location as ChaseCenter in character data. For example this is used on the undead to make them all come out of the ground at the same time, because their chase triggers are in the same spot.")]
        public bool centerChaseToSpawnPosition;

        [Header("Kinematic and Offset")]
        [Tooltip("If set to true these spawned items will be set to kinematic, for items this makes them stick to the ground instead of using physics")]
        public bool isKinematic;

        [Space]
        [Tooltip("After spawning the chance to spawn again during this spawn session will reduce by this amount.")]
        public int reduceBaseChanceAfterSpawn;

        [Space]
        [Tooltip("Specific for count chance table, ")]
        public float baseChance;

        [Tooltip("things can effect/modify the base chance")]
        public ModifyChance[] modifyChances;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float CalculateChance()
        {
            float resultChance = baseChance;

            for(int i = 0; i < modifyChances.Length; i++)
            {
                ModifyChance modifyChance = modifyChances[i];

                float percentAdd;
                if (!StaticDataManager.Instance._sdDifficulty.GetFloat(modifyChance.difficultyID, DataManager.Instance.PlayerData.Difficulty, out percentAdd))
                    percentAdd = modifyChance.percentAdd;
                
                resultChance += percentAdd * 0.01f;
            }

            return resultChance;
        }
    }
}

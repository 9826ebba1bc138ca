using TalneRex.Manager;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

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

        /// <summary>
        /// Spawn this entry's object within the radius around the position (dropped from the radius' height for FromTopArea).
        /// </summary>
        public void Spawn(Vector3 inPosition, Quaternion inRotation, float inRadius, SRSpawner.SpawnOption inSpawnOption)
        {
            string prefabPath = FindPrefabPath();
            if (string.IsNullOrEmpty(prefabPath))
            {
                Debug.LogError("Nothing to spawn for " + (string.IsNullOrEmpty(spawnObjectID) ? spawnSubCategory.ToString() : spawnObjectID));
                return;
            }

            Vector2 offset = Random.insideUnitCircle * inRadius;
            Vector3 position = inPosition + new Vector3(offset.x, 0.0f, offset.y);
            if (inSpawnOption == SRSpawner.SpawnOption.FromTopArea)
                position.y += inRadius;

            Addressables.InstantiateAsync(prefabPath, position, inRotation).Completed += handle =>
            {
                if (handle.Status != AsyncOperationStatus.Succeeded)
                    return;
                Rigidbody body = handle.Result.GetComponent<Rigidbody>();
                if (body != null && isKinematic)
                    body.isKinematic = true;
            };
        }

        /// <summary>
        /// The prefab of the record with the spawn ID, else of a random active record of the sub-category and ratings.
        /// </summary>
        public string FindPrefabPath()
        {
            StaticDataManager sdm = StaticDataManager.Instance;
            if (sdm == null)
                return null;

            if (!string.IsNullOrEmpty(spawnObjectID))
            {
                switch (spawnObjectType)
                {
                    case StaticDataType.Actor:
                        return sdm.SDActor.GetRecord(spawnObjectID)?.prefabPath;
                    case StaticDataType.Character:
                        return sdm.SDCharacter.GetRecord(spawnObjectID)?.prefabPath;
                    default:
                        return StaticDataManager.GetItemData<SRItem>(spawnObjectID)?.prefabPath;
                }
            }

            List<string> candidates = new List<string>();
            candidates.AddRange(sdm.SDConsumable.AllRecords.Values.Where(r => r.active && r.subCategory == spawnSubCategory && HasRating(r.rating)).Select(r => r.prefabPath));
            candidates.AddRange(sdm.SDMelee.AllRecords.Values.Where(r => r.active && r.subCategory == spawnSubCategory && HasRating(r.rating)).Select(r => r.prefabPath));
            candidates.AddRange(sdm.SDRange.AllRecords.Values.Where(r => r.active && r.subCategory == spawnSubCategory && HasRating(r.rating)).Select(r => r.prefabPath));
            candidates.AddRange(sdm.SDProjectile.AllRecords.Values.Where(r => r.active && r.subCategory == spawnSubCategory && HasRating(r.rating)).Select(r => r.prefabPath));
            candidates.AddRange(sdm.SDGrapplingHook.AllRecords.Values.Where(r => r.active && r.subCategory == spawnSubCategory && HasRating(r.rating)).Select(r => r.prefabPath));
            return candidates.Count == 0 ? null : candidates[Random.Range(0, candidates.Count)];
        }

        // No rating flag set allows every rating; rating 1 is the first flag.
        public bool HasRating(int inRating)
        {
            return ratings == RatingFlag.None || inRating > 0 && ((int)ratings & (1 << (inRating - 1))) != 0;
        }
    }
}

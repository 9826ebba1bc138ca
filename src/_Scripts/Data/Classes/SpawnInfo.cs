/*
 * Describes one spawn entry and spawns it, choosing either a fixed static data ID or a random
 * record by sub-category and rating. CalculateChance works out the entry's chance from its base
 * chance plus difficulty-dependent modifiers. Spawn asks FindRecord for a record and places it at
 * a random point in a circle. It then registers item data for items or instantiates a prefab for
 * everything else. FindRecord uses HasRating to filter its random candidates.
 */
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
            // Each modifier adds a percentage: the difficulty table's value for the player's
            // current difficulty when its difficultyID is found, otherwise its own percentAdd.
            // With baseChance 0.5, a table value of 20 and a fallback of 10, the result is 0.5 +
            // 0.2 + 0.1 = 0.8. Nothing clamps the sum, so it can fall outside 0 to 1.
            // modifyChances must not be null.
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
        /// Spawn this entry's object within the radius around the position (dropped from the radius' height for FromTopArea):
        /// an item comes into the world as its data, as new items do, an actor from its prefab.
        /// </summary>
        public void Spawn(Vector3 inPosition, Quaternion inRotation, float inRadius, SRSpawner.SpawnOption inSpawnOption)
        {
            StaticRecord record = FindRecord();
            // When no record is found, the error names the ID, or the sub-category if no ID is
            // set, and nothing spawns.
            if (record == null)
            {
                Debug.LogError("Nothing to spawn for " + (string.IsNullOrEmpty(spawnObjectID) ? spawnSubCategory.ToString() : spawnObjectID));
                return;
            }

            // The offset lies on the horizontal plane within inRadius of the position. FromTopArea
            // also lifts the point by inRadius, so a radius of 3 starts it 3 units above.
            Vector2 offset = Random.insideUnitCircle * inRadius;
            Vector3 position = inPosition + new Vector3(offset.x, 0.0f, offset.y);
            if (inSpawnOption == SRSpawner.SpawnOption.FromTopArea)
                position.y += inRadius;

            // Items return before the prefab branch, so isKinematic reaches them through ItemData
            // rather than a Rigidbody.
            if (record is SRItem)
            {
                ItemData data = GameData.CreateItem(record.id);
                data.Position = position;
                data.Rotation = inRotation;
                data.IsKinematic = isKinematic;
                data.FirstInRangeOption = inSpawnOption;
                // It comes in once the player is as near as to dismantled scrap (ItemData.Dismantle).
                data.InRangeRadius = 2.0f;
                DataHandler.Instance.CreateObjectData(data);
                return;
            }

            // Any other record is cast to SRActor. isKinematic is applied to the Rigidbody only
            // after a successful instantiation, and a failed one is dropped without a log.
            Addressables.InstantiateAsync(((SRActor)record).prefabPath, position, inRotation).Completed += handle =>
            {
                if (handle.Status != AsyncOperationStatus.Succeeded)
                    return;
                Rigidbody body = handle.Result.GetComponent<Rigidbody>();
                if (body != null && isKinematic)
                    body.isKinematic = true;
            };
        }

        /// <summary>
        /// The record with the spawn ID, else a random active record of the sub-category and ratings.
        /// </summary>
        public StaticRecord FindRecord()
        {
            // Without a StaticDataManager no record can be found, and Spawn then logs the failure.
            StaticDataManager sdm = StaticDataManager.Instance;
            if (sdm == null)
                return null;

            if (!string.IsNullOrEmpty(spawnObjectID))
            {
                // Actor and Character IDs go to their own tables, and every other type is looked
                // up as an item.
                switch (spawnObjectType)
                {
                    case StaticDataType.Actor:
                        return sdm.SDActor.GetRecord(spawnObjectID);
                    case StaticDataType.Character:
                        return sdm.SDCharacter.GetRecord(spawnObjectID);
                    default:
                        return StaticDataManager.GetItemData<SRItem>(spawnObjectID);
                }
            }

            // Only these five tables supply random candidates, each filtered by active state,
            // sub-category and HasRating. Every match is equally likely, so a table with more
            // matches is chosen more often. No match gives null.
            List<SRItem> candidates = new List<SRItem>();
            candidates.AddRange(sdm.SDConsumable.AllRecords.Values.Where(r => r.active && r.subCategory == spawnSubCategory && HasRating(r.rating)));
            candidates.AddRange(sdm.SDMelee.AllRecords.Values.Where(r => r.active && r.subCategory == spawnSubCategory && HasRating(r.rating)));
            candidates.AddRange(sdm.SDRange.AllRecords.Values.Where(r => r.active && r.subCategory == spawnSubCategory && HasRating(r.rating)));
            candidates.AddRange(sdm.SDProjectile.AllRecords.Values.Where(r => r.active && r.subCategory == spawnSubCategory && HasRating(r.rating)));
            candidates.AddRange(sdm.SDGrapplingHook.AllRecords.Values.Where(r => r.active && r.subCategory == spawnSubCategory && HasRating(r.rating)));
            return candidates.Count == 0 ? null : candidates[Random.Range(0, candidates.Count)];
        }

        // No rating flag set allows every rating; rating 1 is the first flag.
        public bool HasRating(int inRating)
        {
            // && binds tighter than ||, so with any flag set, rating n tests bit n - 1. With
            // ratings 5 (bits 0 and 2), ratings 1 and 3 pass and 2 fails. Ratings of 0 or less
            // fail, and the shift uses only the low five bits, so rating 33 tests the same bit as
            // rating 1.
            return ratings == RatingFlag.None || inRating > 0 && ((int)ratings & (1 << (inRating - 1))) != 0;
        }
    }
}

/*
 * Uses weighted random rolls to decide how many things a spawner asset makes and which spawn-table
 * entries make them. Spawn first picks a count, either from the count table of an entry chosen in
 * countIndexTable (when that table has entries) or from countChanceTable. For each spawn it
 * refills _modifiedChanceSpawnTable and passes the chosen SpawnInfo the position, rotation,
 * spawnRadius and option. SpawnFromIndex does the same, but the caller picks the index entry.
 */
using Random = UnityEngine.Random;
using Sirenix.OdinInspector;
using System.Runtime.CompilerServices;
using UnityEngine;
using TalneRex.Manager;

namespace TalneRex.Data
{
    [System.Serializable]
    public class CountChance
    {
        public int count;

        [Tooltip("The chance we will use this. The number is relative to all chances in this count table")]
        public float chance;

        /// <summary>
        /// Weighted pick: adds up every chance, rolls between 0 and that sum, then walks the table,
        /// subtracting each chance until one is above what remains; the last entry is returned
        /// whenever the walk reaches it. Example: chances 2, 1, 1 and a roll of 2.5 skip the first
        /// (2 is not above 2.5), leave 0.5, and return the second count. An empty table returns 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int CalculateSpawnableCount(CountChance[] inChanceTable)
        {
            float maxChance = 0.0f;
            for(int i = 0; i < inChanceTable.Length; i++)
                maxChance += inChanceTable[i].chance;

            float chance = Random.Range(0.0f, maxChance);
            for (int i = 0; i < inChanceTable.Length; i++)
            {
                if (i == inChanceTable.Length - 1)
                    return inChanceTable[i].count;

                if(inChanceTable[i].chance > chance)
                    return inChanceTable[i].count;

                chance -= inChanceTable[i].chance;
            }

            return 0;
        }
    }

    [CreateAssetMenu(fileName = "Spawner", menuName = "Spawner Static Record", order = 300)]
    public partial class SRSpawner : ScriptableObject
    {
        /// <summary>
        /// The plain options all stay below 32, so none of them shares a bit with the flags from
        /// Once (32) upward.
        /// </summary>
        public enum SpawnOption
        {
            None = 0,
            InventoryFirst = 1,
            FromTopArea = 2,
            NearPositionNoWall = 3,
            NearPosition = 19,
            FireOnce = 20,
            // When a spawner in the world spawns (flags): once, once its spawns are dead, once a boss or the core boss is defeated; Won once done.
            Once = 1 << 5,
            OnceWhenDead = 1 << 6,
            OnceWhenCoreBossDefeated = 1 << 7,
            OnceWhenBossDefeated = 1 << 8,
            Won = 1 << 9,
        }

        public const string FolderPath = "Prefabs/Spawners/";

        [Tooltip("The radius from the spawner to spawn. 0 will spawn directly where the spawner is placed.")]
        public float spawnRadius;

        [Header("_Count Chance Table Spawn Style_")]
        [Tooltip("Spawn things based on Spawn Table: Base Chance, if the size of Count Chance Table is greater than 1, than 1 Element will be selected at random, the chance that an Element will be selected is 'Chance'.")]
        public CountChance[] countChanceTable;

        [Header("_Count Index Table Spawn Style_")]
        [Tooltip("Spawn things based on index (index = Element #, i.e. Element 1 = index 1), if the size of Count Index Table is greater than 1, than 1 Spawn Element will be selected at random and all its spawns will execute, each spawn element has a Self Chance which is the chance that the specific index will spawn.")]
        public CountIndexArray[] countIndexTable;

        [Header("_Spawn Table_")]
        [Tooltip("Use this to know what kind of item and the chance to spawn it")]
        public SpawnInfo[] spawnTable;

        // The spawn table as this spawn session reads it, made from the spawn table (CalculateSpawnableChances): not kept in the asset.
        [System.NonSerialized]
        public SpawnInfo[] _modifiedChanceSpawnTable;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Spawn(Vector3 inPosition, Quaternion inRotation, SpawnOption inSpawnOption = SpawnOption.NearPosition)
        {
            int spawnsToMake = 0;
            if (countIndexTable.Length > 0)
            {
                // CalculateCountIndex returns a 1-based position, so 1 is subtracted before it
                // indexes countIndexTable.
                spawnsToMake = CountChance.CalculateSpawnableCount(countIndexTable[CalculateCountIndex() - 1].countChanceTable);
            }
            else
            {
                spawnsToMake = CountChance.CalculateSpawnableCount(countChanceTable);
            }

            for (int i = 0; i < spawnsToMake; i++)
            {
                // Passing null fills _modifiedChanceSpawnTable straight from spawnTable, with no
                // copying and no chance output; the returned total is not used here.
                CalculateSpawnableChances(null);

                float chanceForOne = Random.Range(0.0f, 1.0f);
                for (int j = 0; j < _modifiedChanceSpawnTable.Length; j++)
                {
                    // One roll is tested against each entry's own chance in table order, not
                    // against a running sum. The first entry whose chance is at least the roll
                    // spawns, and if the roll is above every chance nothing spawns this time.
                    // Example: chances 0.3 and 0.8 with a roll of 0.5 spawn the second entry; a
                    // roll of 0.9 spawns nothing.
                    if (chanceForOne <= _modifiedChanceSpawnTable[j].CalculateChance())
                    {
                        SpawnInfo spawnInfo = _modifiedChanceSpawnTable[j];
                        spawnInfo.Spawn(inPosition, inRotation, spawnRadius, inSpawnOption);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// spawnIndex indexes countIndexTable directly from zero, without the 1-based step Spawn
        /// applies; choosing each spawn works the same as in Spawn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SpawnFromIndex(int spawnIndex, Vector3 inPosition, Quaternion inRotation, SpawnOption inSpawnOption)
        {
            int spawnsToMake = CountChance.CalculateSpawnableCount(countIndexTable[spawnIndex].countChanceTable);

            for (int i = 0; i < spawnsToMake; i++)
            {
                CalculateSpawnableChances(null);

                float chanceForOne = Random.Range(0.0f, 1.0f);
                for (int j = 0; j < _modifiedChanceSpawnTable.Length; j++)
                {
                    if (chanceForOne <= _modifiedChanceSpawnTable[j].CalculateChance())
                    {
                        SpawnInfo spawnInfo = _modifiedChanceSpawnTable[j];
                        spawnInfo.Spawn(inPosition, inRotation, spawnRadius, inSpawnOption);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds _modifiedChanceSpawnTable from spawnTable and returns the sum of all entries'
        /// CalculateChance. The array is only allocated while it is null, sized to spawnTable. With
        /// a null argument, entries are taken as they are. Otherwise each entry is copied into a
        /// new SpawnInfo through CopyObjectLinear, and its chance is written to outItemChances,
        /// which must hold at least spawnTable.Length values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float CalculateSpawnableChances(float[] outItemChances)
        {
            float maxChance = 0.0f;

            if (_modifiedChanceSpawnTable == null)
                _modifiedChanceSpawnTable = new SpawnInfo[spawnTable.Length];

            for (int i = 0; i < spawnTable.Length; i++)
            {
                if(outItemChances == null)
                {
                    _modifiedChanceSpawnTable[i] = spawnTable[i];
                    maxChance += spawnTable[i].CalculateChance();
                }
                else
                {
                    SpawnInfo spawnTableNodeCopy = new SpawnInfo();
                    StaticDataManager.Instance.CopyObjectLinear(spawnTable[i], spawnTableNodeCopy);
                    _modifiedChanceSpawnTable[i] = spawnTableNodeCopy;

                    maxChance += outItemChances[i] = spawnTable[i].CalculateChance();  
                }
            }

            return maxChance;
        }

        /// <summary>
        /// Weighted pick over countIndexTable that returns a 1-based position, or 0 for an empty
        /// table. Example: weights 1 and 3 total 4; a roll of 2 skips the first (1 is not above 2),
        /// leaves 1, and the last entry returns 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CalculateCountIndex()
        {
            float totalWeight = 0;
            for (int i = 0; i < countIndexTable.Length; i++)
            {
                totalWeight += countIndexTable[i].chance;
            }

            float chance = Random.Range(0.0f, totalWeight);
            for (int i = 0; i < countIndexTable.Length; i++)
            {
                if (i == countIndexTable.Length - 1)
                {
                    return 1 + i;
                }
                else if (countIndexTable[i].chance > chance)
                {
                    return 1 + i;
                }

                chance -= countIndexTable[i].chance;
            }

            return 0;
        }
    }
}

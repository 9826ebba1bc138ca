/*
 * Loads a table of per-difficulty values and returns the value for a given ID and difficulty.
 * LoadStaticData requests the asset, and DataLoaded takes the loaded asset's dictionary and sets
 * the initialized flag. GetFloat then indexes each ID's array by the difficulty's enum value.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using TalneRex.Manager;

namespace TalneRex.Data
{
    public class SDDifficulty : StaticData
    {
        public const string FilePath = "StaticData/Difficulty";

        [ShowInInspector, ReadOnly]
        public Dictionary<string, float[]> _allRecords = new Dictionary<string, float[]>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LoadStaticData()
        {
            return AddressableCache.Instance.LoadAsset<SDDifficulty>(FilePath, DataLoaded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetFloat(string inID, Difficulty inDifficulty, out float outResult)
        {
            // Gives 0 and false when the ID is missing or its array is null, so callers can fall
            // back to their own value.
            outResult = 0.0f;

            if(_allRecords.ContainsKey(inID))
            {
                float[] result = _allRecords[inID];

                if(result != null)
                {
                    // Each array needs one entry per difficulty value; a difficulty with value 2
                    // reads result[2].
                    outResult = result[(int)inDifficulty];
                    return true;
                }
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataLoaded(Object inAsset)
        {
            SDDifficulty data = inAsset as SDDifficulty;
            if (data == null)
            {
                Debug.LogError(FilePath + " is missing");
                return;
            }

            _allRecords = data._allRecords;

            _initialized = true;
        }
    }
}

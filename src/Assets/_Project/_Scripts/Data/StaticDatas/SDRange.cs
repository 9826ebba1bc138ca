/*
 * Loads the ranged weapon records from FilePath and returns active records by ID; AllRecords
 * exposes them all. LoadStaticData hands DataLoaded to the cache as the callback. DataLoaded takes
 * over the loaded asset's dictionary and sets the initialized flag.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using TalneRex.Manager;

namespace TalneRex.Data
{
    public class SDRange : StaticData
    {
        public const string FilePath = "StaticData/Range";

        [ShowInInspector, ReadOnly]
        public Dictionary<string, SRRange> _allRecords = new Dictionary<string, SRRange>();
        [ReadOnly]
        public Dictionary<string, SRRange> AllRecords { [MethodImpl(MethodImplOptions.NoInlining)] get => _allRecords; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LoadStaticData()
        {
            return AddressableCache.Instance.LoadAsset<SDRange>(FilePath, DataLoaded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SRRange GetRecord(string inID)
        {
            // Unknown IDs, null entries and inactive records return null. inID must not be null,
            // because ContainsKey throws on a null key.
            if(_allRecords.ContainsKey(inID))
            {
                SRRange record = _allRecords[inID];

                if(record != null && record.active)
                    return record;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataLoaded(Object inAsset)
        {
            SDRange data = inAsset as SDRange;
            // A failed load only logs an error and keeps the current records and flag.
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

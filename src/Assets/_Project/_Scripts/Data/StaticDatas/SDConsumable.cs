/*
 * Loads the consumable records table from FilePath and returns active records by ID; AllRecords
 * exposes the whole dictionary to callers that filter it themselves. LoadStaticData passes
 * DataLoaded as the callback. DataLoaded takes over the loaded asset's dictionary and sets the
 * initialized flag, after which GetRecord can find records.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using TalneRex.Manager;

namespace TalneRex.Data
{
    public class SDConsumable : StaticData
    {
        public const string FilePath = "StaticData/Consumable";

        [ShowInInspector, ReadOnly]
        public Dictionary<string, SRConsumable> _allRecords = new Dictionary<string, SRConsumable>();
        [ReadOnly]
        public Dictionary<string, SRConsumable> AllRecords { [MethodImpl(MethodImplOptions.NoInlining)] get => _allRecords; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LoadStaticData()
        {
            return AddressableCache.Instance.LoadAsset<SDConsumable>(FilePath, DataLoaded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SRConsumable GetRecord(string inID)
        {
            // A missing ID, a null entry or an inactive record all return null. A null inID
            // throws, because ContainsKey rejects null keys.
            if(_allRecords.ContainsKey(inID))
            {
                SRConsumable record = _allRecords[inID];

                if(record != null && record.active)
                    return record;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataLoaded(Object inAsset)
        {
            SDConsumable data = inAsset as SDConsumable;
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

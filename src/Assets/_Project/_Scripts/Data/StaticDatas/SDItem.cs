/*
 * Loads the general item records from FilePath and returns active records by ID. LoadStaticData
 * requests the asset with DataLoaded as the callback. DataLoaded takes over the loaded asset's
 * dictionary and sets the initialized flag.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using TalneRex.Manager;

namespace TalneRex.Data
{
    public class SDItem : StaticData
    {
        public const string FilePath = "StaticData/Item";

        [ShowInInspector, ReadOnly]
        public Dictionary<string, SRItem> _allRecords = new Dictionary<string, SRItem>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LoadStaticData()
        {
            return AddressableCache.Instance.LoadAsset<SDItem>(FilePath, DataLoaded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SRItem GetRecord(string inID)
        {
            // A missing ID, a null entry or an inactive record gives null. inID must not be null,
            // because ContainsKey throws on a null key.
            if(_allRecords.ContainsKey(inID))
            {
                SRItem record = _allRecords[inID];

                if(record != null && record.active)
                    return record;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataLoaded(Object inAsset)
        {
            SDItem data = inAsset as SDItem;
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

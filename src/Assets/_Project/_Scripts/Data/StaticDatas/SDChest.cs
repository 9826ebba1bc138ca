/*
 * Loads the chest records table from the address in FilePath and returns active records by ID.
 * LoadStaticData requests the asset with DataLoaded as its callback. DataLoaded adopts the loaded
 * asset's dictionary and sets the initialized flag, and GetRecord reads from that dictionary.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using TalneRex.Manager;

namespace TalneRex.Data
{
    public class SDChest : StaticData
    {
        public const string FilePath = "StaticData/Chest";

        [ShowInInspector, ReadOnly]
        public Dictionary<string, SRChest> _allRecords = new Dictionary<string, SRChest>();
        [ReadOnly]
        public Dictionary<string, SRChest> AllRecords { [MethodImpl(MethodImplOptions.NoInlining)] get => _allRecords; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LoadStaticData()
        {
            return AddressableCache.Instance.LoadAsset<SDChest>(FilePath, DataLoaded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SRChest GetRecord(string inID)
        {
            // A missing ID, a null entry or an inactive record all give null. inID must not be
            // null, because ContainsKey throws on a null key.
            if(_allRecords.ContainsKey(inID))
            {
                SRChest record = _allRecords[inID];

                if(record != null && record.active)
                    return record;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataLoaded(Object inAsset)
        {
            SDChest data = inAsset as SDChest;
            // When no SDChest arrives, the error is logged and the current records and flag stay
            // as they were.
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

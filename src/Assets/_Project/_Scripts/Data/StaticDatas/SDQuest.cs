/*
 * Loads the quest records from FilePath and returns active quests by ID, with AllRecords giving
 * every quest. LoadStaticData requests the asset with DataLoaded as the callback. DataLoaded
 * adopts the loaded asset's dictionary and marks the table initialized.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using TalneRex.Manager;

namespace TalneRex.Data
{
    public class SDQuest : StaticData
    {
        public const string FilePath = "StaticData/Quest";

        [ShowInInspector, ReadOnly]
        public Dictionary<string, SRQuest> _allRecords = new Dictionary<string, SRQuest>();
        [ReadOnly]
        public Dictionary<string, SRQuest> AllRecords { [MethodImpl(MethodImplOptions.NoInlining)] get => _allRecords; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LoadStaticData()
        {
            return AddressableCache.Instance.LoadAsset<SDQuest>(FilePath, DataLoaded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SRQuest GetRecord(string inID)
        {
            // A missing ID, a null entry or an inactive quest gives null. A null inID throws in
            // ContainsKey.
            if(_allRecords.ContainsKey(inID))
            {
                SRQuest record = _allRecords[inID];

                if(record != null && record.active)
                    return record;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataLoaded(Object inAsset)
        {
            SDQuest data = inAsset as SDQuest;
            // When no SDQuest arrives, the error is logged and the earlier records and flag stay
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

/*
 * Loads the melee weapon records from FilePath and returns active records by ID, with AllRecords
 * exposing them all. LoadStaticData requests the asset with DataLoaded as its callback. DataLoaded
 * adopts the loaded asset's dictionary and marks the table initialized.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using TalneRex.Manager;

namespace TalneRex.Data
{
    public class SDMelee : StaticData
    {
        public const string FilePath = "StaticData/Melee";

        [ShowInInspector, ReadOnly]
        public Dictionary<string, SRMelee> _allRecords = new Dictionary<string, SRMelee>();
        [ReadOnly]
        public Dictionary<string, SRMelee> AllRecords { [MethodImpl(MethodImplOptions.NoInlining)] get => _allRecords; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LoadStaticData()
        {
            return AddressableCache.Instance.LoadAsset<SDMelee>(FilePath, DataLoaded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SRMelee GetRecord(string inID)
        {
            // A missing ID, a null entry or an inactive record returns null. A null inID throws in
            // ContainsKey.
            if(_allRecords.ContainsKey(inID))
            {
                SRMelee record = _allRecords[inID];

                if(record != null && record.active)
                    return record;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataLoaded(Object inAsset)
        {
            SDMelee data = inAsset as SDMelee;
            // When no SDMelee arrives, the error is logged and the earlier records and flag are
            // kept.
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

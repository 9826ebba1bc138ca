/*
 * Loads the crafting material records from FilePath and returns active records by ID, with
 * AllRecords giving the whole dictionary. LoadStaticData hands DataLoaded to the cache as the
 * callback. DataLoaded makes the loaded asset's dictionary this table's own and sets the
 * initialized flag.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using TalneRex.Manager;

namespace TalneRex.Data
{
    public class SDCraftMaterial : StaticData
    {
        public const string FilePath = "StaticData/CraftMaterial";

        [ShowInInspector, ReadOnly]
        public Dictionary<string, SRCraftMaterial> _allRecords = new Dictionary<string, SRCraftMaterial>();
        [ReadOnly]
        public Dictionary<string, SRCraftMaterial> AllRecords { [MethodImpl(MethodImplOptions.NoInlining)] get => _allRecords; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LoadStaticData()
        {
            return AddressableCache.Instance.LoadAsset<SDCraftMaterial>(FilePath, DataLoaded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SRCraftMaterial GetRecord(string inID)
        {
            // Gives null for an unknown ID, a null entry or an inactive record. inID must not be
            // null.
            if(_allRecords.ContainsKey(inID))
            {
                SRCraftMaterial record = _allRecords[inID];

                if(record != null && record.active)
                    return record;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataLoaded(Object inAsset)
        {
            SDCraftMaterial data = inAsset as SDCraftMaterial;
            // A load that yields no SDCraftMaterial only logs an error and leaves the current
            // records and flag unchanged.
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

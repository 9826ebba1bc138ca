/*
 * Loads the outfit records from FilePath and returns active records by ID; AllRecords exposes the
 * full dictionary. LoadStaticData hands DataLoaded to the cache. DataLoaded takes over the loaded
 * asset's dictionary and sets the initialized flag.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using TalneRex.Manager;

namespace TalneRex.Data
{
    public class SDOutfit : StaticData
    {
        public const string FilePath = "StaticData/Outfit";

        [ShowInInspector, ReadOnly]
        public Dictionary<string, SROutfit> _allRecords = new Dictionary<string, SROutfit>();
        [ReadOnly]
        public Dictionary<string, SROutfit> AllRecords { [MethodImpl(MethodImplOptions.NoInlining)] get => _allRecords; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LoadStaticData()
        {
            return AddressableCache.Instance.LoadAsset<SDOutfit>(FilePath, DataLoaded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SROutfit GetRecord(string inID)
        {
            // Gives null for an unknown ID, a null entry or an inactive outfit. inID must not be
            // null, because ContainsKey throws on a null key.
            if(_allRecords.ContainsKey(inID))
            {
                SROutfit record = _allRecords[inID];

                if(record != null && record.active)
                    return record;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataLoaded(Object inAsset)
        {
            SDOutfit data = inAsset as SDOutfit;
            // A failed load only logs an error and leaves the current records as they are.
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

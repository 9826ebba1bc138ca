/*
 * Loads the grappling hook records from FilePath and returns active ones by ID; AllRecords exposes
 * every record, active or not. DataLoaded, passed to the cache by LoadStaticData, adopts the
 * loaded asset's dictionary and sets the initialized flag.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using TalneRex.Manager;

namespace TalneRex.Data
{
    public class SDGrapplingHook : StaticData
    {
        public const string FilePath = "StaticData/GrapplingHook";

        [ShowInInspector, ReadOnly]
        public Dictionary<string, SRGrapplingHook> _allRecords = new Dictionary<string, SRGrapplingHook>();
        [ReadOnly]
        public Dictionary<string, SRGrapplingHook> AllRecords { [MethodImpl(MethodImplOptions.NoInlining)] get => _allRecords; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LoadStaticData()
        {
            return AddressableCache.Instance.LoadAsset<SDGrapplingHook>(FilePath, DataLoaded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SRGrapplingHook GetRecord(string inID)
        {
            // Unknown IDs, null entries and inactive records all give null rather than throwing. A
            // null inID still throws inside ContainsKey.
            if(_allRecords.ContainsKey(inID))
            {
                SRGrapplingHook record = _allRecords[inID];

                if(record != null && record.active)
                    return record;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataLoaded(Object inAsset)
        {
            SDGrapplingHook data = inAsset as SDGrapplingHook;
            // If the asset is not an SDGrapplingHook, the error is logged and nothing changes.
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

/*
 * Loads the projectile records from FilePath and returns active ones by ID, with AllRecords for
 * callers that scan every record. LoadStaticData passes DataLoaded as the callback. DataLoaded
 * makes the loaded asset's dictionary this table's own and sets the initialized flag.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using TalneRex.Manager;

namespace TalneRex.Data
{
    public class SDProjectile : StaticData
    {
        public const string FilePath = "StaticData/Projectile";

        [ShowInInspector, ReadOnly]
        public Dictionary<string, SRProjectile> _allRecords = new Dictionary<string, SRProjectile>();
        [ReadOnly]
        public Dictionary<string, SRProjectile> AllRecords { [MethodImpl(MethodImplOptions.NoInlining)] get => _allRecords; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LoadStaticData()
        {
            return AddressableCache.Instance.LoadAsset<SDProjectile>(FilePath, DataLoaded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SRProjectile GetRecord(string inID)
        {
            // A missing ID, a null entry or an inactive record all return null. inID must not be
            // null, because ContainsKey throws on a null key.
            if(_allRecords.ContainsKey(inID))
            {
                SRProjectile record = _allRecords[inID];

                if(record != null && record.active)
                    return record;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataLoaded(Object inAsset)
        {
            SDProjectile data = inAsset as SDProjectile;
            // If the asset is not an SDProjectile, the error is logged and nothing is replaced.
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

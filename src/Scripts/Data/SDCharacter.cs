/*
 * Loads character records, which add nothing to the actor record, from their own static data file
 * and serves them by id. It uses the same request, DataLoaded and _initialized flow as the actor
 * table.
 */
using TalneRex.Data;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
namespace TalneRex.Data
{
    public class SRCharacter : SRActor
    {
    }

    public class SDCharacter : StaticData
    {
        public const string FilePath = "StaticData/Character";

        public Dictionary<string, SRCharacter> _allRecords = new Dictionary<string, SRCharacter>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LoadStaticData()
        {
            LoadRequest request;
            if (!AssetManager.Get().LoadRequestSD(FilePath, out request))
            {
                return false;
            }
            request.onLoadingComplete += DataLoaded;
            AssetRequest(request);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SRCharacter GetRecord(string inID)
        {
            SRCharacter res;
            // A missing id logs an error and yields null.
            if (!_allRecords.TryGetValue(inID, out res))
            {
                Debug.LogError("Character, StaticData ID : " + inID + ", is not found");
            }
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataLoaded(UnityEngine.Object inAsset)
        {
            // If the asset is not JSONStaticDataRecords this line throws; if its records are not
            // an SRCharacter array, sdRecords is null and the loop throws.
            SRCharacter[] sdRecords = (inAsset as JSONStaticDataRecords).records as SRCharacter[];
            _allRecords.Clear();
            for (int i = 0; i < sdRecords.Length; ++i)
            {
                _allRecords.Add(sdRecords[i].id, sdRecords[i]);
            }

            _initialized = true;
        }
    }
}

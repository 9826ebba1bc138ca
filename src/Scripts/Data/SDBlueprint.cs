/*
 * Loads blueprint records from static data asynchronously and serves them by id. Each record names
 * a spawn id and count, and lists of craft materials and amounts. Loading works as for the other
 * static tables: a request on FilePath, DataLoaded on completion, then the id table is rebuilt and
 * _initialized is set.
 */
using TalneRex.Data;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
namespace TalneRex.Data
{
    public class SRBlueprint : StaticRecord
    {
        public const int MaxCraftMaterialCount = 4;
        public string spawnID;
        public int spawnCount;
        public string[] craftMaterials;
        public int[] amounts;
    }

    public class SDBlueprint : StaticData
    {
        public const string FilePath = "StaticData/Blueprint";

        public Dictionary<string, SRBlueprint> _allRecords = new Dictionary<string, SRBlueprint>();
        /// <summary>
        /// Returns the live table itself, so callers see later reloads and any change one of them
        /// makes.
        /// </summary>
        public Dictionary<string, SRBlueprint> AllRecords
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _allRecords;
            }
        }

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
        public SRBlueprint GetRecord(string inID)
        {
            SRBlueprint res;
            // An unknown id logs an error and returns null.
            if (!_allRecords.TryGetValue(inID, out res))
            {
                Debug.LogError("Blueprint, StaticData ID : " + inID + ", is not found");
            }
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataLoaded(Object inAsset)
        {
            SRBlueprint[] sdRecords = (inAsset as JSONStaticDataRecords).records as SRBlueprint[];
            _allRecords.Clear();
            for (int i = 0; i < sdRecords.Length; ++i)
            {
                // A repeated id makes Add throw before _initialized is set.
                _allRecords.Add(sdRecords[i].id, sdRecords[i]);
            }

            _initialized = true;
        }
    }
}

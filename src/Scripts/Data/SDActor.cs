/*
 * Loads actor records from the static data file asynchronously and serves them by id.
 * LoadStaticData asks AssetManager for a request, hooks DataLoaded to its completion and hands it
 * to AssetRequest. It returns false only when no request could be made. DataLoaded rebuilds the id
 * table and sets _initialized, so lookups made before then find nothing.
 */
using TalneRex.Data;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
namespace TalneRex.Data
{
    public class SRActor : StaticRecord
    {
        public bool useNavMesh;
        public float spawnHeightOffset;
        [Tooltip("The maximun health this actor can have")]
        public float healthMax;
        public string prefabPath;
    }

    public class SDActor : StaticData
    {
        public const string FilePath = "StaticData/Actor";

        public Dictionary<string, SRActor> _allRecords = new Dictionary<string, SRActor>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LoadStaticData()
        {
            LoadRequest request;
            if (!AssetManager.Get().LoadRequestSD(FilePath, out request))
            {
                return false;
            }
            // Subscribed before the request is handed over, so the completion reaches DataLoaded.
            request.onLoadingComplete += DataLoaded;
            AssetRequest(request);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SRActor GetRecord(string inID)
        {
            SRActor res;
            // An unknown id logs an error and returns null.
            if (!_allRecords.TryGetValue(inID, out res))
            {
                Debug.LogError("Actor, StaticData ID : " + inID + ", is not found");
            }
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataLoaded(Object inAsset)
        {
            SRActor[] sdRecords = (inAsset as JSONStaticDataRecords).records as SRActor[];
            _allRecords.Clear();
            for (int i = 0; i < sdRecords.Length; ++i)
            {
                // Two records with the same id make Add throw, and _initialized then stays false.
                _allRecords.Add(sdRecords[i].id, sdRecords[i]);
            }

            _initialized = true;
        }
    }
}

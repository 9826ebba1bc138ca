/*
 * Base for the static data tables. Subclasses start their load in LoadStaticData and set
 * _initialized when it is done. AssetRequest loads JSON records at a request's path and passes
 * them to that request's Complete callback.
 */
using TalneRex.Manager;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Data
{
    public abstract class StaticData : ScriptableObject
    {
        public delegate bool AppendLoadStaticData();

        public abstract bool LoadStaticData();

        public bool _initialized;
        public bool Initialized { [MethodImpl(MethodImplOptions.NoInlining)] get => _initialized; }

        public void AssetRequest(LoadRequest inRequest)
        {
            AddressableCache.Instance.LoadAsset<JSONStaticDataRecords>(inRequest.path, inRequest.Complete);
        }
    }
}

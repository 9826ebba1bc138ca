using System;
using PathologicalGames;
using TalneRex.Manager;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TalneRex.Mechanism.Inventory.General
{
    // Loads an item's prefab in the background, then hands it with the pool to spawn it from.
    public static class CommonAsync
    {
        public static void LoadAsync<T>(string inPath, MonoBehaviour inOwner, Action<SpawnPool, T> inDone) where T : Object
        {
            AddressableCache.Instance.LoadAsset<GameObject>(inPath, asset =>
            {
                // The one that asked is gone: nothing to hand the prefab to.
                if (inOwner == null || asset == null)
                    return;

                string poolName = PoolNames.PoolManagerPoolNames.Spawnables.ToString();
                if (!PoolManager.Pools.TryGetValue(poolName, out SpawnPool spawnPool))
                    spawnPool = PoolManager.Pools.Create(poolName);

                T prefab = asset as T ?? (asset as GameObject).GetComponent<T>();
                inDone(spawnPool, prefab);
            });
        }
    }
}

using PathologicalGames;
using UnityEngine;

// The pooled prefabs found by name, as the state behaviours spawn what an item or an ID names.
public static partial class TalneRexManager
{
    // The prefab pool, in whichever pool holds it, of the prefab of that name; null when none does.
    public static PrefabPool GetPoolManager(string inPrefabName)
    {
        foreach (var pool in PathologicalGames.PoolManager.Pools)
        {
            foreach (PrefabPool prefabPool in pool.Value.prefabPools)
            {
                if (prefabPool.prefab != null && prefabPool.prefab.name == inPrefabName)
                    return prefabPool;
            }
        }
        return null;
    }

    public partial class PoolSpawner
    {
        public Transform GameObjectGeneralSpawn(PrefabPool inPrefabPool, Vector3 inPosition, Quaternion inRotation)
        {
            return inPrefabPool.spawnPool.Spawn(inPrefabPool.prefab, inPosition, inRotation);
        }
    }
}

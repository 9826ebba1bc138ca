using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

// The world's spawn manager and the colliders the world has ready before they touch it.
public static partial class WorldGlobal
{
    public static readonly WorldSpawnManager spawnManager = new WorldSpawnManager();
    public static readonly PreColliderCenter preColliderCenter = new PreColliderCenter();
}

public class PreColliderCenter
{
    public List<Collider> preColliders = new List<Collider>();
}

// Pools of the world's assets by pool name and prefab, with copies made ready at first; spawned copies go back to their pool.
public class WorldSpawnManager
{
    public class AssetPool
    {
        public SpawnPool spawnPool;
        public Transform prefab;

        public Transform Spawn(Vector3 inPosition, Quaternion inRotation)
        {
            return spawnPool.Spawn(prefab, inPosition, inRotation);
        }

        public static implicit operator bool(AssetPool inPool) => inPool != null;
    }

    public AssetPool GetPool(PoolNames.PoolManagerPoolNames inPool, Transform inPrefab, int inInitSpawnCount)
    {
        if (inPrefab == null)
            return null;

        SpawnPool spawnPool = TalneRexManager.PoolManager.GetPoolManager(inPool);
        if (spawnPool.GetPrefabPool(inPrefab) == null)
            spawnPool.CreatePrefabPool(new PrefabPool(inPrefab) { preloadAmount = inInitSpawnCount });
        return new AssetPool { spawnPool = spawnPool, prefab = inPrefab };
    }

    // A pool by its name; none when the scene holds no pool of that name.
    public AssetPool GetPool(string inPoolName, GameObject inPrefab, int inInitSpawnCount)
    {
        SpawnPool spawnPool;
        if (inPrefab == null || !PoolManager.Pools.TryGetValue(inPoolName, out spawnPool))
            return null;

        if (spawnPool.GetPrefabPool(inPrefab.transform) == null)
            spawnPool.CreatePrefabPool(new PrefabPool(inPrefab.transform) { preloadAmount = inInitSpawnCount });
        return new AssetPool { spawnPool = spawnPool, prefab = inPrefab.transform };
    }

    public static implicit operator bool(WorldSpawnManager inManager) => inManager != null;

    public void DeSpawn(GameObject inSpawned)
    {
        TalneRexManager.PoolManager.GameObjectDespawn(inSpawned.transform);
    }
}

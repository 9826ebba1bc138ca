using System;
using System.Collections.Generic;
using PathologicalGames;
using TalneRex.Manager;
using UnityEngine;

// Spawns asked for by resource path, from one pool: each prefab loads in the background, then the pool spawns its copies
// where they were asked for and hands each, with the pool that owns it, to the one waiting on it.
public class AsyncSpawnablePool
{
    public class Crowd
    {
        public string resourcePath;
        public int count;
        public Vector3 position;
    }

    public SpawnPool _pool;
    public List<Crowd> _buffer = new List<Crowd>();

    public AsyncSpawnablePool(SpawnPool inPool)
    {
        _pool = inPool;
    }

    public void PushCrowdToBuffer(string inResourcePath, int inCount, bool inDebug, Vector3 position = default)
    {
        _buffer.Add(new Crowd { resourcePath = inResourcePath, count = inCount, position = position });
        if (inDebug)
            Debug.Log("AsyncSpawnablePool " + _pool.poolName + ": " + inCount + " x " + inResourcePath);
    }

    public void SpawnAllAutoOwnAsFastAsPossible(Action<SpawnPool, Transform> inSpawned)
    {
        foreach (Crowd crowd in _buffer)
        {
            AddressableCache.Instance.LoadAsset<GameObject>(crowd.resourcePath, asset =>
            {
                if (asset == null)
                    return;
                for (int i = 0; i < crowd.count; i++)
                    inSpawned(_pool, _pool.Spawn(((GameObject)asset).transform, crowd.position, Quaternion.identity));
            });
        }
        _buffer.Clear();
    }
}

public static class AsyncSpawnablePoolExtensions
{
    public static AsyncSpawnablePool GetAsyncSpawnablePool(this SpawnPool inPool)
    {
        return new AsyncSpawnablePool(inPool);
    }
}

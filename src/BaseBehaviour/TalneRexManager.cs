using PathologicalGames;
using UnityEngine;

// The game's shared managers as the state behaviours reach them.
public static partial class TalneRexManager
{
    // Spawns objects from the pools named by PoolNames.PoolManagerPoolNames, and puts them back.
    public partial class PoolSpawner
    {
        public SpawnPool GetPoolManager(PoolNames.PoolManagerPoolNames inPool)
        {
            string poolName = inPool.ToString();
            return PathologicalGames.PoolManager.Pools.TryGetValue(poolName, out SpawnPool pool) ? pool : PathologicalGames.PoolManager.Pools.Create(poolName);
        }

        // A copy of the prefab at the position, turn and scale, on the attachment point (as its child when asked).
        public Transform ComponentSpawn(SpawnPool inPool, Transform inPrefab, Vector3 inPosition, Quaternion inRotation, Vector3 inScale, Component inAttachment, bool inSetAsChild)
        {
            if (inAttachment != null)
            {
                inPosition = inAttachment.transform.position;
                inRotation = inAttachment.transform.rotation;
            }
            Transform spawned = inPool.Spawn(inPrefab, inPosition, inRotation, inAttachment != null && inSetAsChild ? inAttachment.transform : null);
            spawned.localScale = inScale;
            return spawned;
        }

        // Back to the pool it came from; an object of no pool is destroyed.
        public void GameObjectDespawn(Transform inSpawned)
        {
            foreach (var pool in PathologicalGames.PoolManager.Pools)
            {
                if (pool.Value.IsSpawned(inSpawned))
                {
                    pool.Value.Despawn(inSpawned);
                    return;
                }
            }
            Object.Destroy(inSpawned.gameObject);
        }
    }

    public static readonly PoolSpawner PoolManager = new PoolSpawner();
}

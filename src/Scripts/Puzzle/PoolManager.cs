/*
 * Puzzle effects spawn through one lazily made PoolManager into the PathologicalGames pool named
 * Puzzle. Despawning returns an instance to that pool, or destroys it when the pool did not spawn
 * it.
 */
using UnityEngine;

namespace TalneRex.Puzzle
{
    // Spawns the puzzle pieces' effects from a shared pool and puts them back.
    public class PoolManager
    {
        public const string PoolName = "Puzzle";

        public static PoolManager _instance;

        public static PoolManager TryGetPoolManager()
        {
            // Made on the first call and kept in _instance for every later caller.
            return _instance ?? (_instance = new PoolManager());
        }

        public PathologicalGames.SpawnPool Pool
        {
            get
            {
                PathologicalGames.SpawnPool pool;
                // The pool is looked up on each access, and it is created when no pool with that
                // name exists.
                return PathologicalGames.PoolManager.Pools.TryGetValue(PoolName, out pool) ? pool : PathologicalGames.PoolManager.Pools.Create(PoolName);
            }
        }

        public T SpawnObject<T>(Transform inPrefab) where T : Component
        {
            return SpawnObject<T>(inPrefab, inPrefab.position, inPrefab.rotation);
        }

        public T SpawnObject<T>(Transform inPrefab, Vector3 inPosition, Quaternion inRotation) where T : Component
        {
            Transform spawned = Pool.Spawn(inPrefab, inPosition, inRotation);
            // The result is null when the pool returns nothing, and also when the spawned object
            // has no T.
            return spawned == null ? null : spawned.GetComponent<T>();
        }

        public void DespawnObject(Transform inInstance)
        {
            PathologicalGames.SpawnPool pool = Pool;
            if (pool.IsSpawned(inInstance))
                pool.Despawn(inInstance);
            else if (inInstance != null)
                Object.Destroy(inInstance.gameObject);
        }
    }
}

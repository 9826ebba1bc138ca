using PathologicalGames;
using UnityEngine;

// The master of the spawned objects: where objects made at run time are kept, and the pools items are dropped from.
public partial class SpawnPoolMaster : MonoBehaviour
{
    [Tooltip("Parent of the objects made at run time that are thrown away with the level")]
    public Transform disposableParent;
    [Tooltip("Log what the pools are asked to spawn")]
    public bool isDebug;

    [Tooltip("The pool dropped and thrown items are spawned from")]
    public MasterPool projectile = new MasterPool { poolName = PoolNames.PoolManagerPoolNames.Projectiles.ToString() };

    // One of the pool manager's pools, by its name.
    [System.Serializable]
    public class MasterPool
    {
        public string poolName;

        public BodyPool pool { get { return new BodyPool { spawnPool = PoolManager.Pools[poolName] }; } }
    }

    // Spawns an item from the prefab at the path (the pool holds it by its name) and hands back its body.
    public class BodyPool
    {
        public SpawnPool spawnPool;

        public Rigidbody Spawn(string inPrefabPath)
        {
            return spawnPool.Spawn(System.IO.Path.GetFileName(inPrefabPath), Vector3.zero, Quaternion.identity).GetComponent<Rigidbody>();
        }
    }

    public static SpawnPoolMaster self
    {
        get
        {
            SpawnPoolMaster master = SingletonManager.Get<SpawnPoolMaster>();
            if (master.disposableParent == null)
                master.disposableParent = new GameObject("Disposable").transform;
            return master;
        }
    }

    // The object leaves its pool for good: despawned from the pool of that name when spawned there, dropped from it, then destroyed.
    public void DespawnAndDestroy(string inPoolName, Transform inInstance)
    {
        if (PoolManager.Pools.TryGetValue(inPoolName, out SpawnPool pool) && pool.IsSpawned(inInstance))
        {
            pool.Despawn(inInstance);
            pool.prefabPools.ForEach(prefabPool => prefabPool.despawnedItems.Remove(inInstance));
        }
        Destroy(inInstance.gameObject);
    }
}

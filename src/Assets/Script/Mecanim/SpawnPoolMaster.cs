using PathologicalGames;
using UnityEngine;

// The master of the spawned objects: where objects made at run time are kept.
public partial class SpawnPoolMaster : MonoBehaviour
{
    [Tooltip("Parent of the objects made at run time that are thrown away with the level")]
    public Transform disposableParent;
    [Tooltip("Log what the pools are asked to spawn")]
    public bool isDebug;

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

    // The object leaves its pool for good: despawned from the pool of that name when spawned there, then destroyed.
    public void DespawnAndDestroy(string inPoolName, Transform inInstance)
    {
        if (PoolManager.Pools.TryGetValue(inPoolName, out SpawnPool pool) && pool.IsSpawned(inInstance))
            pool.Despawn(inInstance);
        Destroy(inInstance.gameObject);
    }
}

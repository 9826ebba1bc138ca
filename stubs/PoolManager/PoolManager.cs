// Stand-in for PoolManager (PathologicalGames): PoolManager.Pools, SpawnPool, PrefabPool; despawned instances are reused.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
        // Single objects kept by pool index, and where each was.
        public static readonly Dictionary<int, Transform> IndividualObjectPools = new Dictionary<int, Transform>();
        public static readonly Dictionary<int, Vector3> IndividualPoolPositions = new Dictionary<int, Vector3>();

        static PoolManager()
        {
            EngineLoop.AddReset(() => { IndividualObjectPools.Clear(); IndividualPoolPositions.Clear(); });
        }
    }

    public class SpawnPoolsDict : IEnumerable<KeyValuePair<string, SpawnPool>>
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get
            {
                if (TryGetValue(key, out var pool)) return pool;
                throw new KeyNotFoundException("A SpawnPool with the name '" + key + "' not found.");
            }
        }
        public int Count => pools.Count;
        public bool ContainsKey(string poolName) => TryGetValue(poolName, out _);
        public bool TryGetValue(string poolName, out SpawnPool spawnPool)
        {
            if (pools.TryGetValue(poolName, out spawnPool) && spawnPool != null) return true;
            spawnPool = null;
            return false;
        }
        public SpawnPool Create(string poolName)
        {
            var go = new GameObject(poolName + "Pool");
            var pool = go.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            Add(pool);
            return pool;
        }
        internal void Add(SpawnPool pool) => pools[pool.poolName] = pool;
        internal void Remove(SpawnPool pool) { if (pools.TryGetValue(pool.poolName, out var p) && p == pool) pools.Remove(pool.poolName); }
        public IEnumerator<KeyValuePair<string, SpawnPool>> GetEnumerator() => pools.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Unlike PoolManager's PrefabPool, this one has no culling and no preloading spread over time.
    /// Despawned instances stay in the pool until Clean destroys them, and preloading happens all
    /// at once in CreatePrefabPool.
    /// </summary>
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public bool limitInstances;
        public int limitAmount = 100;
        public bool limitFIFO;
        public SpawnPool spawnPool;
        internal readonly List<Transform> spawned = new List<Transform>(), despawned = new List<Transform>();

        public PrefabPool() { }
        public PrefabPool(Transform prefab) { this.prefab = prefab; }

        public List<Transform> spawnedItems => spawned;
        public List<Transform> despawnedItems => despawned;
        public int totalCount => spawned.Count + despawned.Count;

        public static bool IsValidSpawn(SpawnPool pool, Transform instance) => pool != null && pool.IsSpawned(instance);

        internal Transform Take()
        {
            despawned.RemoveAll(t => t == null);
            spawned.RemoveAll(t => t == null);
            Transform inst;
            if (despawned.Count > 0) { inst = despawned[0]; despawned.RemoveAt(0); }
            else if (limitInstances && totalCount >= limitAmount)
            {
                if (!limitFIFO || spawned.Count == 0) return null;
                inst = spawned[0];
                spawnPool.Despawn(inst);
                despawned.Remove(inst);
            }
            else
            {
                inst = Object.Instantiate(prefab.gameObject).transform;
                inst.name = prefab.name + (totalCount + 1).ToString("000");
                inst.gameObject.SetActive(false);
            }
            spawned.Add(inst);
            return inst;
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public bool dontDestroyOnLoad;
        public List<PrefabPool> prefabPools = new List<PrefabPool>();

        public Transform group => transform;
        public int Count { get { int n = 0; foreach (var p in prefabPools) n += p.spawned.Count; return n; } }

        void Awake()
        {
            if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
            if (string.IsNullOrEmpty(poolName)) poolName = name.Replace("Pool", "");
            PoolManager.Pools.Add(this);
        }

        void OnDestroy() => PoolManager.Pools.Remove(this);

        public PrefabPool GetPrefabPool(Transform prefab) => prefabPools.Find(p => p.prefab == prefab);

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (GetPrefabPool(prefabPool.prefab) != null) return;
            prefabPool.spawnPool = this;
            prefabPools.Add(prefabPool);
            var loaded = new List<Transform>();
            for (int i = prefabPool.totalCount; i < prefabPool.preloadAmount; i++) loaded.Add(prefabPool.Take());
            foreach (var t in loaded) { prefabPool.spawned.Remove(t); prefabPool.despawned.Add(t); t.SetParent(group, false); }
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            var pp = GetPrefabPool(prefab);
            if (pp == null) { pp = new PrefabPool(prefab) { preloadAmount = 0 }; CreatePrefabPool(pp); }
            var inst = pp.Take();
            if (inst == null) return null;
            inst.SetParent(parent != null ? parent : group, false);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            Notify(inst, "OnSpawned");
            return inst;
        }
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) => Spawn(prefab, pos, rot, null);
        public Transform Spawn(Transform prefab) => Spawn(prefab, Vector3.zero, Quaternion.identity, null);
        public Transform Spawn(Transform prefab, Transform parent)
            => parent == null ? Spawn(prefab) : Spawn(prefab, parent.position, parent.rotation, parent);
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) => Spawn(prefab.transform, pos, rot, null);
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            var pp = prefabPools.Find(p => p.prefab != null && p.prefab.name == prefabName);
            if (pp != null) return Spawn(pp.prefab, pos, rot, null);
            Debug.LogError("SpawnPool " + poolName + ": no prefab named '" + prefabName + "' in this pool.");
            return null;
        }

        public bool IsSpawned(Transform instance) => instance != null && prefabPools.Exists(p => p.spawned.Contains(instance));

        public void Despawn(Transform instance) => Despawn(instance, group);
        public void Despawn(Transform instance, Transform parent)
        {
            if (Release(instance, true))
                instance.SetParent(parent != null ? parent : group, false);
        }
        // Despawned where it is, without the OnDespawned message unless asked.
        public void Despawn(Transform instance, bool sendEventMessage) => Release(instance, sendEventMessage);

        bool Release(Transform instance, bool sendEventMessage)
        {
            var pp = instance == null ? null : prefabPools.Find(p => p.spawned.Contains(instance));
            if (pp == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " wasn't spawned from this pool.");
                return false;
            }
            pp.spawned.Remove(instance);
            pp.despawned.Add(instance);
            if (sendEventMessage)
                Notify(instance, "OnDespawned");
            instance.gameObject.SetActive(false);
            return true;
        }
        public void Despawn(Transform instance, float seconds)
        {
            if (seconds <= 0) Despawn(instance);
            else StartCoroutine(DespawnLater(instance, seconds));
        }
        IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (IsSpawned(instance)) Despawn(instance);
        }

        public void DespawnAll()
        {
            foreach (var pp in prefabPools)
                foreach (var t in pp.spawned.ToArray()) Despawn(t);
        }

        // The game's names: despawn everything, then destroy the despawned instances.
        public void CacheDespawnAll() => DespawnAll();
        public void Clean()
        {
            foreach (var pp in prefabPools)
            {
                foreach (var t in pp.despawned) if (t != null) Destroy(t.gameObject);
                pp.despawned.Clear();
            }
        }

        // OnSpawned/OnDespawned reach the instance and its children, with the pool where the receiver takes it.
        void Notify(Transform inst, string message) => inst.gameObject.BroadcastMessage(message, this, SendMessageOptions.DontRequireReceiver);
    }
}

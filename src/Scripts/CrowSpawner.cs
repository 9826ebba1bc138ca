using System.Runtime.CompilerServices;
using PathologicalGames;
using UnityEngine;

public class CrowSpawner : MonoBehaviour
{
    public GameObject[] crowFlockPrefabs;
    [Range(0, 100)]
    public float        spawnChance;
    public GameObject _crowFlock;
    public bool         _spawnTried;
		
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        if (!_spawnTried)
        {
            if (crowFlockPrefabs != null && crowFlockPrefabs.Length > 0 && UnityEngine.Random.Range(0, 100.0f) <= spawnChance)
            {
                _crowFlock = crowFlockPrefabs[UnityEngine.Random.Range(0, crowFlockPrefabs.Length)];
                SpawnPool inst;
                if (PoolManager.Pools.TryGetValue("General", out inst))
                {
                    _crowFlock = inst.Spawn(_crowFlock.transform, transform.position, Quaternion.identity, transform).gameObject;
                }
            }
            else
            {
                _crowFlock = null;
            }

            _spawnTried = true;
        }
    }
		
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        if (_crowFlock != null)
        {
            SpawnPool pool;
            if (PoolManager.Pools.TryGetValue("General", out pool) && pool.IsSpawned(_crowFlock.transform))
                pool.Despawn(_crowFlock.transform);
            _spawnTried = false;
        }
    }
}

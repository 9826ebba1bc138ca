/*
 * Spawns at most one random crow flock from a pool when enabled, and returns it to the pool when
 * disabled so the next enable rolls again.
 */
using System.Runtime.CompilerServices;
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
            // Roll out of 100: spawnChance 25 spawns on roughly one enable in four.
            if (crowFlockPrefabs != null && crowFlockPrefabs.Length > 0 && UnityEngine.Random.Range(0, 100.0f) <= spawnChance)
            {
                _crowFlock = crowFlockPrefabs[UnityEngine.Random.Range(0, crowFlockPrefabs.Length)];
                WorldSpawnManager.AssetPool inst;
                if (WorldGlobal.spawnManager && (inst = WorldGlobal.spawnManager.GetPool("General", _crowFlock, 1)) != null)
                {
                    (_crowFlock = inst.Spawn(transform.position, Quaternion.identity).gameObject).transform.SetParent(transform, true);
                }
            }
            else
            {
                _crowFlock = null;
            }

            // Prevents re-rolling on repeated enables until a spawned flock is despawned.
            _spawnTried = true;
        }
    }
		
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        if (_crowFlock != null)
        {
            WorldGlobal.spawnManager.DeSpawn(_crowFlock);
            // Reset only when a flock existed; after a failed roll no later enable rolls again.
            _spawnTried = false;
        }
    }
}

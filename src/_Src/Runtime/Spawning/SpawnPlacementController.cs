using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TalneRex.Data;
using static MUtility;
using UnityEngine;
using Random = UnityEngine.Random;
using AwesomeTechnologies;
using UnityEngine.Serialization;

public class SpawnPlacementController : MonoBehaviour
{
    // UnityProps ---------

    [Header("Area Locations")]
    [Tooltip("Amount of Objects to spawn on start")]
    public int spawnCount = 0;
    [Tooltip("The minimum distance between each")]
    public int spawnerDistance = 0;
    [Tooltip("Objects to spawn, spawn is picked randomly from this list based on chance")]
    public SourceSpawners[] objects;

    [Header("Specific Locations")]
    [Tooltip("The spawner will iterate through this list and spawn the objects in the points specified. Ideal use is for one off items")]
    public SpecificPointSpawns[] specificObjects;

    // Prams ---------

    [Header("Save Data Conditions")]
    public bool onlySpawnIfFirstMeleeEventHappened;
    
    // Caches ---------

    public TotalAreaObject totalAreaObj;
    public List<Vector3> _possiblePoints;
    public SectorData _sectorData;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ForceAwakeAndSpawn()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Spawn()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnSpecificObjects()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnObjects()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool FindPossiblePoints()
    {
        return true;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDrawGizmosSelected()
    {
    }

    [Serializable]
    public class SourceSpawners
    {
        public float spawnChance = 0.5f;
        public SRSpawner spawner;
    }
    
    [Serializable]
    public class SpecificPointSpawns
    {
        [Tooltip("Use this to know how many spawners we want to spawn base on chance, we will randomly pick one of 'Element' from this array base on chance. If the array is empty, then we will spawn one is each location. If the count is less than the points count, then we will randomly spawn in points and not overly. This count will not spawn more than points count.")]
        public CountChance[] countChanceTable;
        public SRSpawner spawner;
        public Transform[] points;
    }
}

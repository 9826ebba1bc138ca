/*
 * Spawns objects in two ways whenever Spawn runs: fixed entries at their listed transforms, and
 * weighted random spawners at scattered points. Those points lie over the flat x/z footprint of
 * every sphere and box collider under this object. Awake builds the area table once and is also
 * called by ForceAwakeAndSpawn and FindPossiblePoints, so the table exists before it is used. Load
 * runs a spawn only when its spawn event ID and frame pair differs from the stored one. An
 * optional save-data check skips everything until the player's first melee event is recorded.
 */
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

    // Spawn frames: a placement spawns once per spawn event and sector spawn frame.
    public const int NoneSPControllerFrame = -1;
    /// <summary>
    /// Shared by all controllers. InscreaseCurrentSPControllerFrame adds one, so its first call
    /// gives 0.
    /// </summary>
    public static int CurrentSPControllerFrame = NoneSPControllerFrame;
    public uint _spawnEventID;
    /// <summary>
    /// A fresh controller holds ID 0 and frame -1, so Load with exactly 0 and -1 does nothing.
    /// </summary>
    public int _spawnFrame = NoneSPControllerFrame;

    public static void InscreaseCurrentSPControllerFrame()
    {
        ++CurrentSPControllerFrame;
    }

    public static void Load(SpawnPlacementController inController, uint inSpawnEventID, int inSpawnFrame)
    {
        if (inController._spawnEventID == inSpawnEventID && inController._spawnFrame == inSpawnFrame)
            return;
        inController._spawnEventID = inSpawnEventID;
        inController._spawnFrame = inSpawnFrame;
        inController.ForceAwakeAndSpawn();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ForceAwakeAndSpawn()
    {
        Awake();
        Spawn();
    }

    // The spawn area is the sphere and box colliders under this object, each weighted by its size.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        if (_possiblePoints == null)
            _possiblePoints = new List<Vector3>();
        if (totalAreaObj != null)
            return;
        totalAreaObj = new TotalAreaObject();
        totalAreaObj.spheres = GetComponentsInChildren<SphereCollider>(true);
        totalAreaObj.boxes = GetComponentsInChildren<BoxCollider>(true);
        totalAreaObj.areas = new float[totalAreaObj.spheres.Length + totalAreaObj.boxes.Length];
        for (int i = 0; i < totalAreaObj.spheres.Length; i++)
            totalAreaObj.areas[i] = Mathf.PI * totalAreaObj.spheres[i].radius * totalAreaObj.spheres[i].radius;
        for (int i = 0; i < totalAreaObj.boxes.Length; i++)
            totalAreaObj.areas[totalAreaObj.spheres.Length + i] = totalAreaObj.boxes[i].size.x * totalAreaObj.boxes[i].size.z;
        totalAreaObj.totalArea = 0;
        foreach (float area in totalAreaObj.areas)
            totalAreaObj.totalArea += area;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        if (_possiblePoints != null)
            _possiblePoints.Clear();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Spawn()
    {
        if (onlySpawnIfFirstMeleeEventHappened)
        {
            TalneRex.Manager.DataManager data = TalneRex.Manager.DataManager.Instance;
            if (data == null || data.PlayerData == null || !data.PlayerData.FirstMeleeEvent)
                return;
        }
        // Specific points are spawned before area points.
        SpawnSpecificObjects();
        SpawnObjects();
    }

    // Each entry spawns at its points: at all of them, or at as many random ones as its count table picks.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnSpecificObjects()
    {
        if (specificObjects == null)
            return;
        foreach (SpecificPointSpawns specific in specificObjects)
        {
            if (specific.spawner == null || specific.points == null)
                continue;
            // Copied so that removing used points leaves the serialized array untouched.
            List<Transform> points = new List<Transform>(specific.points);
            // With no count table, every point is used. Otherwise the table's count is capped at
            // the number of points; for example, a count of 2 with 5 points gives 2 distinct
            // random points. A null point uses up a pick without spawning.
            int count = specific.countChanceTable == null || specific.countChanceTable.Length == 0
                ? points.Count
                : Mathf.Min(CountChance.CalculateSpawnableCount(specific.countChanceTable), points.Count);
            for (int i = 0; i < count; i++)
            {
                int index = Random.Range(0, points.Count);
                if (points[index] != null)
                    specific.spawner.Spawn(points[index].position, points[index].rotation);
                points.RemoveAt(index);
            }
        }
    }

    // Each point found in the area gets one spawner, picked by the spawners' chances.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnObjects()
    {
        if (objects == null || objects.Length == 0 || !FindPossiblePoints())
            return;
        float totalChance = 0;
        foreach (SourceSpawners source in objects)
            totalChance += source.spawnChance;
        foreach (Vector3 point in _possiblePoints)
        {
            // Weighted pick. With chances 0.5 and 1.5, a pick of 0.7 leaves 0.2 after the first
            // entry and goes below zero on the second, so the second entry is chosen. If every
            // chance is 0, the pick is 0 and the first entry wins.
            float pick = Random.Range(0f, totalChance);
            foreach (SourceSpawners source in objects)
            {
                pick -= source.spawnChance;
                if (pick > 0)
                    continue;
                // A null spawner still uses up the point, with nothing spawned there.
                if (source.spawner != null)
                    source.spawner.Spawn(point, Quaternion.Euler(0f, Random.Range(0f, 360f), 0f));
                break;
            }
        }
    }

    // Random points in the area, at least spawnerDistance apart; false when none fit.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool FindPossiblePoints()
    {
        Awake();
        _possiblePoints.Clear();
        // False when there are no colliders or their combined area is 0.
        if (totalAreaObj.totalArea <= 0)
            return false;
        // Stops when spawnCount points are found or spawnCount × 10 tries are used. For example, 5
        // points allow 50 tries. Spacing rejections can leave fewer points, and a spawnCount of 0
        // makes no tries.
        for (int tries = 0; _possiblePoints.Count < spawnCount && tries < spawnCount * 10; tries++)
        {
            float pick = Random.Range(0f, totalAreaObj.totalArea);
            int area = 0;
            // Spheres come first in the table, then boxes. With areas [12.57, 12], a pick of 15
            // skips the sphere and lands on the box. The last entry catches any remainder.
            while (area < totalAreaObj.areas.Length - 1 && pick > totalAreaObj.areas[area])
                pick -= totalAreaObj.areas[area++];
            Vector3 point;
            if (area < totalAreaObj.spheres.Length)
            {
                SphereCollider sphere = totalAreaObj.spheres[area];
                // A flat disc around the sphere's world center at its height. The disc ignores the
                // transform's rotation and scale.
                Vector2 offset = Random.insideUnitCircle * sphere.radius;
                point = sphere.transform.TransformPoint(sphere.center) + new Vector3(offset.x, 0f, offset.y);
            }
            else
            {
                BoxCollider box = totalAreaObj.boxes[area - totalAreaObj.spheres.Length];
                // Built in the box's local space, so the box's rotation and scale apply. The
                // point's height is the box center's.
                point = box.transform.TransformPoint(box.center + new Vector3(Random.Range(-0.5f, 0.5f) * box.size.x, 0f, Random.Range(-0.5f, 0.5f) * box.size.z));
            }
            bool farEnough = true;
            foreach (Vector3 other in _possiblePoints)
                farEnough &= Vector3.Distance(other, point) >= spawnerDistance;
            if (farEnough)
                _possiblePoints.Add(point);
        }
        // True if at least one point fit.
        return _possiblePoints.Count > 0;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDrawGizmosSelected()
    {
    }

    [Serializable]
    public class SourceSpawners
    {
        /// <summary>
        /// A relative weight; it is not a probability that must sum to 1 across entries.
        /// </summary>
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

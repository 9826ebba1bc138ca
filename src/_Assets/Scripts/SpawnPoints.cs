/*
 * Holds spawn point references and an enum that selects one of them, plus a static helper that
 * finds the transform nearest to a position.
 */
using UnityEngine;

public class SpawnPoints : MonoBehaviour {
    // The spawn point nearest to inPosition, null when there is none.
    public static Transform GetClosestSpawn(Transform[] inSpawnPoints, Vector3 inPosition) {
        Transform closest = null;
        float best = float.MaxValue;
        foreach (Transform point in inSpawnPoints) {
            // Squared distances keep the same order as true distances, so no square root is
            // needed.
            float distance = (point.position - inPosition).sqrMagnitude;
            // Strict less-than keeps the earliest of equally near points.
            if (distance < best) { best = distance; closest = point; }
        }
        return closest;
    }

    public SpawnPoint spawnPoint;
    public GameObject character;
    public Transform debug;
    public Transform levelStart;
    public Transform monsterStart;

    public enum SpawnPoint {
        Debug = 0,
        Level_Start = 1,
        Monster_Start = 2,
    }
}

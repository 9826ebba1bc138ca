using UnityEngine;

public class SpawnPoints : MonoBehaviour {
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

using UnityEngine;

namespace TalneRex.Puzzle
{
    // Spawns its prefab at its own place when a puzzle is solved.
    public class SpawnObject : MonoBehaviour
    {
        public GameObject prefab;
        public bool parentToThis;

        public GameObject _spawned;

        public GameObject Spawn()
        {
            if (prefab == null)
                return null;
            _spawned = Instantiate(prefab, transform.position, transform.rotation, parentToThis ? transform : null);
            return _spawned;
        }
    }
}

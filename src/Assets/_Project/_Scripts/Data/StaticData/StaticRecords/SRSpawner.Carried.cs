using UnityEngine;

namespace TalneRex.Data
{
    // A spawner carried by a spawned object: it spawns its table where the object comes out of, and goes back to, its pool.
    public partial class SRSpawner
    {
        [Tooltip("Whether the spawner spawns when the object that carries it spawns")]
        public bool enabled = true;

        public void OnSpawn(Transform inSpawned)
        {
            Spawn(inSpawned.position, inSpawned.rotation);
        }

        public void OnDespawn(Transform inSpawned, Vector3 inPosition)
        {
            Spawn(inPosition, inSpawned.rotation);
        }
    }
}

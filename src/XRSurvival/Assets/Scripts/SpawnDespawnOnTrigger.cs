using UnityEngine;

namespace TalneRex.Data.ScriptableObjects
{
    // On an arrow slot of the quiver: spawns or despawns the slot's arrow when touched; the quiver turns it off.
    public class SpawnDespawnOnTrigger : MonoBehaviour
    {
    }
}

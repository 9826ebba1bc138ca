using UnityEngine;

namespace TalneRex.Manager
{
    // Creates the objects of the game; with no network play, a copy made here.
    public static class NetworkManager
    {
        public static GameObject Instantiate(GameObject inPrefab, Vector3 inPosition, Quaternion inRotation)
        {
            return Object.Instantiate(inPrefab, inPosition, inRotation);
        }
    }
}

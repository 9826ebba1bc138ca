using UnityEngine;

namespace TalneRex.World
{
    // A bridge of light between mirrors; a save made on it stores its origin as the player's position.
    public class MirrorLightBridge : MonoBehaviour
    {
        public Vector3 origin;
    }
}

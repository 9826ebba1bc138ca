using UnityEngine;

namespace TalneRex.World
{
    // The player's detector of mirror light bridges: the bridge and the side the player entered it from.
    public class MirrorDetector : MonoBehaviour
    {
        public MirrorLightBridge _bridge;
        public Vector3 _side;

        public MirrorLightBridge Bridge => _bridge;

        public bool TryEnterSide(MirrorLightBridge inBridge, Vector3 inSide)
        {
            if (inBridge == null)
                return false;
            _bridge = inBridge;
            _side = inSide;
            return true;
        }
    }
}

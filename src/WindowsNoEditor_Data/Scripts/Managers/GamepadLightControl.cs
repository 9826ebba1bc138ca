using UnityEngine;

namespace TalneRex.Manager
{
    // The gamepad's light bar: keeps the colour the game asks for; no pad lights up here.
    public class GamepadLightControl : MonoBehaviour
    {
        public Vector3 _color;

        public void StartUseColor(Vector3 inColor)
        {
            _color = inColor;
        }
    }
}

using UnityEngine;

namespace TalneRex.Manager
{
    // Keeps the audio mixer's update frequency in line with the dilated time scale.
    public class TimeDilationRenderController : MonoBehaviour
    {
        public static TimeDilationRenderController instance;
        public float audioMixerUpdateFreq = 1f;

        public void Awake()
        {
            instance = this;
        }
    }
}

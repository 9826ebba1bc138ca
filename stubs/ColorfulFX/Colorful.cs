// Stand-in for Colorful FX: the image effects that the game references; they keep their settings, nothing is drawn.
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Colorful
{
    public class WaveDistortion : MonoBehaviour { }
    public class RadialBlur : MonoBehaviour { public FloatParameter Strength = new FloatParameter(); }
}

// Stand-in for Volumetric Fog & Mist (VolumetricFogAndMist): the fog image effect keeps its settings; nothing is drawn.
using UnityEngine;

namespace VolumetricFogAndMist
{
    public class VolumetricFog : MonoBehaviour { }
}

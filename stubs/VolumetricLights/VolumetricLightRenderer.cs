// Stand-in for VolumetricLights: the camera's volumetric light renderer, referenced as a component; nothing is drawn.
using UnityEngine;

public class VolumetricLightRenderer : MonoBehaviour { }

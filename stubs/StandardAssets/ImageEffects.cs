// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): GlobalFog, SunShafts, ScreenOverlay keep their settings; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class GlobalFog : MonoBehaviour
    {
        public bool excludeFarPixels, useRadialDistance, heightFog;
        public float height, heightDensity, startDistance, density;
        public Shader fogShader;
        public FogMode fogMode;
        public Color color;
        public float GetCameraHeight() => transform.position.y;
        // Height fog between the camera and a point: how far the mean height of the two lies under the fog's top, times its density.
        public float GetHeightDensityCache(Vector3 position, float cameraHeight) => heightFog ? Mathf.Clamp01((height - (position.y + cameraHeight) * 0.5f) * heightDensity) : 0f;
    }
    public class SunShafts : MonoBehaviour { }
    public class ScreenOverlay : MonoBehaviour { }
}

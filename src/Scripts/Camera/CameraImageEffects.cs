using UnityEngine;

namespace TalneRex.Camera
{
    // The camera's image effects as effect sequences drive them; their shaders read these values.

    public class PerPixelDof : MonoBehaviour
    {
        public static PerPixelDof Instance;

        public float NearBoostAmount;
        public float FarBoostAmount;
        public float BoostPoint;
        public float MaxBlurSize;
        public float FStops;
        public float FocusRange;
        public float FocusPlane;
        public Transform FocusTransform;

        public void Awake() { Instance = this; }

        // Focuses on a transform, or on a plane at a distance when there is none.
        public void SetDofFocusPlane(Transform inTarget, float inDistance)
        {
            FocusTransform = inTarget;
            FocusPlane = inTarget != null ? Vector3.Distance(transform.position, inTarget.position) : inDistance;
        }
    }

    public class BloomOptimized : MonoBehaviour
    {
        public static BloomOptimized Instance;

        public float _intensity;
        public float _threshold;
        public float _blurSize;

        public void Awake() { Instance = this; }
    }

    public class Vignette : MonoBehaviour
    {
        public static Vignette Instance;

        public float intensity;
        public Vector3 chromaticAberration;
        public float blur;
        public float blurSpread;

        public void Awake() { Instance = this; }
    }
}

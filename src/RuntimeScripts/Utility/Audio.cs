using UnityEngine;

namespace TalneRex.Utility
{
    // Audio settings of the scene (stereo panning mix) and screen-space panning helpers.
    public class Audio : MonoBehaviour
    {
        public static Audio current;

        [Tooltip("0 pans by the camera's horizontal look, 1 by the screen location.")]
        [Range(0, 1)] public float pan2D;

        public void OnEnable() { current = this; }

        public void OnDisable() { if (current == this) current = null; }

        // Pan (-1 left .. 1 right) of a world position by its camera-space x, scaled by the widest reference point.
        public static float ScreenLocationToRelativeTransform(Vector3 inPosition, Vector3[] inScreenToTransform)
        {
            UnityEngine.Camera cam = UnityEngine.Camera.main;
            if (cam == null)
                return 0;
            float width = 0;
            foreach (Vector3 point in inScreenToTransform)
                width = Mathf.Max(width, Mathf.Abs(point.x));
            Vector3 local = cam.transform.InverseTransformPoint(inPosition);
            return width > 0 ? Mathf.Clamp(local.x / width, -1, 1) : 0;
        }

        // Pan (-1 left .. 1 right) of a world position by its horizontal angle from the camera's look, full at inAngle degrees.
        public static float ScreenLocationToCameraHorizontalLook(Vector3 inPosition, float inAngle, float inMaxDistance)
        {
            UnityEngine.Camera cam = UnityEngine.Camera.main;
            if (cam == null)
                return 0;
            Vector3 toSource = inPosition - cam.transform.position;
            if (toSource.magnitude > inMaxDistance)
                return 0;
            Vector3 forward = cam.transform.forward;
            toSource.y = forward.y = 0;
            return Mathf.Clamp(Vector3.SignedAngle(forward, toSource, Vector3.up) / inAngle, -1, 1);
        }
    }
}

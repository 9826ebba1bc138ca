/*
 * Free orbit camera for inspecting a target. ToggleActive switches it on and seeds its angles and
 * distance from the current camera pose. LateUpdate then orbits with the right mouse button, pans
 * with the middle button and zooms with the wheel, easing rotation and distance toward their
 * desired values. While active it also drives the shared depth-of-field so that focus follows the
 * orbit distance. Unscaled delta time keeps it moving while the game's time scale is zero.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class DebugViewCameraControl : MonoBehaviour {

    #region Fields

    public Transform target;
    public Vector3 targetOffset;
    public float distance;
    public float maxDistance;
    public float minDistance;
    public float xSpeed;
    public float ySpeed;
    public int yMinLimit;
    public int yMaxLimit;
    public int zoomRate;
    public float panSpeed;
    public float zoomDampening;

    public float xDeg;
    public float yDeg;
    public float currentDistance;
    public float desiredDistance;
    public Quaternion currentRotation;
    public Quaternion desiredRotation;
    public Quaternion rotation;
    public Vector3 position;

    public bool _active;
    public Camera _camera;
    public float _aperture;
    public float _focalLength;
    public float _focusDistanceScale;

    #endregion

    #region Activation

    public void ToggleActive() {
        _active = !_active;

        if (!_active || target == null) return;

        if (_camera == null) _camera = GetComponent<Camera>();

        // Start orbiting from where the camera currently is
        distance = Vector3.Distance(transform.position, target.position + targetOffset);
        currentDistance = distance;
        desiredDistance = distance;

        rotation = transform.rotation;
        currentRotation = transform.rotation;
        desiredRotation = transform.rotation;

        xDeg = transform.rotation.eulerAngles.y;
        // Pitch is wrapped before clamping, because eulerAngles reports a pitch of -10 degrees as
        // 350.
        yDeg = ClampAngle(transform.rotation.eulerAngles.x, yMinLimit, yMaxLimit);
    }

    #endregion

    #region Camera Control

    public void LateUpdate() {
        if (!_active || target == null) return;

        // Orbit around the target
        if (Input.GetMouseButton(1)) {
            xDeg += Input.GetAxis("Mouse X") * xSpeed * Time.unscaledDeltaTime;
            yDeg -= Input.GetAxis("Mouse Y") * ySpeed * Time.unscaledDeltaTime;
            yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
        }
        // Pan the target offset
        else if (Input.GetMouseButton(2)) {
            targetOffset -= transform.right * Input.GetAxis("Mouse X") * panSpeed;
            targetOffset -= transform.up * Input.GetAxis("Mouse Y") * panSpeed;
        }

        desiredRotation = Quaternion.Euler(yDeg, xDeg, 0f);
        currentRotation = transform.rotation;
        // Lerping from the current rotation each frame gives exponential easing: at 60 fps with
        // zoomDampening 5, about 8% of the remaining gap closes per frame.
        rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.unscaledDeltaTime * zoomDampening);
        transform.rotation = rotation;

        // Zoom with the scroll wheel
        desiredDistance -= Input.GetAxis("Mouse ScrollWheel") * Time.unscaledDeltaTime * zoomRate * Mathf.Abs(desiredDistance);
        desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
        currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.unscaledDeltaTime * zoomDampening);
        distance = currentDistance;

        // Backs off from the pivot along the view direction, so the camera always looks at target
        // plus offset.
        position = target.position + targetOffset - (rotation * Vector3.forward * currentDistance);
        transform.position = position;

        // Keep the target in focus
        if (CameraEffectsManager.Avaliable) {
            DepthOfField dof = CameraEffectsManager.Inst.postProcessVolume.profile.GetSetting<DepthOfField>();
            if (dof != null) {
                // Example: a distance of 4 with _focusDistanceScale 1.5 focuses at 6.
                dof.focusDistance.value = currentDistance * _focusDistanceScale;
                dof.aperture.value = _aperture;
                dof.focalLength.value = _focalLength;
            }
        }
    }

    public static float ClampAngle(float angle, float min, float max) {
        // Wraps into [-180, 180) before clamping: 350 becomes 170 - 180 = -10.
        angle = Mathf.Repeat(angle + 180f, 360f) - 180f;
        return Mathf.Clamp(angle, min, max);
    }

    #endregion
}

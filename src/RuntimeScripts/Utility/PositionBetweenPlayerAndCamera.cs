/*
 * Each LateUpdate, places this transform relative to the player and the main camera. A set
 * override transform is copied outright. Otherwise the point lies along the flat player-to-camera
 * direction, is shifted along the camera's right and is optionally lifted to camera height, and
 * the transform then turns toward lookAtTarget. The player and camera transforms are looked up
 * lazily from Camera.main and cached.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Utility
{
    public class PositionBetweenPlayerAndCamera : MonoBehaviour
    {
        public float offsetBackwardFromPlayer;
        public float offsetRightFromPlayer;
        public float playerHeightOffset;
        public Transform overrideDefaultTransform;
        public Transform lookAtTarget;
        public bool useCameraHeight;

        public Ray _ray;
        public Vector3 _velocity;
        public Transform _playerTransform;
        public Transform _cameraTransform;

        #region Set/Get
        public Transform PlayerTransform { [MethodImpl(MethodImplOptions.NoInlining)]get {
            if(_playerTransform == null) {
                // The player is the Player component on the main camera's root, so this requires
                // the camera to sit under the Player's hierarchy.
                var r = UnityEngine.Camera.main.transform.root.GetComponent<Player>();
                _playerTransform = r.transform;
            }
            return _playerTransform;
        }}
        public Transform CameraTransform { [MethodImpl(MethodImplOptions.NoInlining)]get {
            if(_cameraTransform == null) {
                _cameraTransform = UnityEngine.Camera.main.transform;
            }
            return _cameraTransform;
        }}
        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LateUpdate() {
            if(overrideDefaultTransform != null) {
                transform.SetPositionAndRotation(overrideDefaultTransform.position, overrideDefaultTransform.rotation);
                return;
            }
            Transform player = PlayerTransform, cam = CameraTransform;
            Vector3 toCamera = cam.position - player.position;
            // Zeroing y keeps the direction flat; with the camera straight above the player the
            // vector is zero and -player.forward is used instead.
            toCamera.y = 0f;
            _ray = new Ray(player.position + Vector3.up * playerHeightOffset, toCamera.sqrMagnitude > 0f ? toCamera.normalized : -player.forward);
            // Example: player at origin, camera at (0,3,-4), height offset 1, backward 2, right 0
            // gives direction (0,0,-1) and position (0,1,-2).
            Vector3 position = _ray.GetPoint(offsetBackwardFromPlayer) + cam.right * offsetRightFromPlayer;
            if(useCameraHeight)
                position.y = cam.position.y;
            transform.position = position;
            if(lookAtTarget != null)
                transform.LookAt(lookAtTarget);
        }
        #endregion
    }
}

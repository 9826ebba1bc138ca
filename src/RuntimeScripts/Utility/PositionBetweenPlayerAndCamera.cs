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
                var r = Camera.main.transform.root.GetComponent<RigidBodyFPSController>();
                _playerTransform = r.transform;
            }
            return _playerTransform;
        }}
        public Transform CameraTransform { [MethodImpl(MethodImplOptions.NoInlining)]get {
            if(_cameraTransform == null) {
                _cameraTransform = Camera.main.transform;
            }
            return _cameraTransform;
        }}
        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LateUpdate() { }
        #endregion
    }
}

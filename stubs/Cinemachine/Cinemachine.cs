// Stand-in for Cinemachine: CinemachineVirtualCamera, LensSettings, CinemachineBrain (puts its camera where the live virtual camera is).
using System;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView, OrthographicSize, NearClipPlane, FarClipPlane, Dutch;
        public static LensSettings Default => new LensSettings { FieldOfView = 40f, OrthographicSize = 10f, NearClipPlane = 0.1f, FarClipPlane = 5000f };
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public int m_Priority = 10;
        public int Priority { get => m_Priority; set => m_Priority = value; }
        public abstract Transform LookAt { get; set; }
        public abstract Transform Follow { get; set; }
        internal int activatedAt;
        void OnEnable() => activatedAt = ++CinemachineBrain.activations;
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = LensSettings.Default;
        public Transform m_LookAt, m_Follow;
        public override Transform LookAt { get => m_LookAt; set => m_LookAt = value; }
        public override Transform Follow { get => m_Follow; set => m_Follow = value; }
    }

    public class CinemachineBrain : MonoBehaviour
    {
        internal static int activations;
        public Camera OutputCamera => GetComponent<Camera>();
        // The enabled virtual camera with the highest priority; among equals, the one enabled last.
        public CinemachineVirtualCameraBase ActiveVirtualCamera =>
            FindObjectsOfType<CinemachineVirtualCameraBase>().Where(v => v.isActiveAndEnabled).OrderByDescending(v => v.Priority).ThenByDescending(v => v.activatedAt).FirstOrDefault();

        void LateUpdate()
        {
            var v = ActiveVirtualCamera;
            if (v == null) return;
            // The camera jumps straight to the live virtual camera, with no blend as in
            // Cinemachine, and nothing here moves a virtual camera toward Follow or LookAt.
            transform.SetPositionAndRotation(v.transform.position, v.transform.rotation);
            var cam = OutputCamera;
            if (cam == null || !(v is CinemachineVirtualCamera vc)) return;
            cam.fieldOfView = vc.m_Lens.FieldOfView; cam.orthographicSize = vc.m_Lens.OrthographicSize;
            cam.nearClipPlane = vc.m_Lens.NearClipPlane; cam.farClipPlane = vc.m_Lens.FarClipPlane;
        }
    }
}

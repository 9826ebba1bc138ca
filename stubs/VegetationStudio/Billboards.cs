// Stand-in for Vegetation Studio Pro (AwesomeTechnologies.Billboards): the billboards' camera-facing offset switch; nothing is drawn.
using UnityEngine;

namespace AwesomeTechnologies.Billboards
{
    public class MainCameraFacingOffset : MonoBehaviour
    {
        static MainCameraFacingOffset instance;
        public static MainCameraFacingOffset Instance => instance != null ? instance : (instance = FindObjectOfType<MainCameraFacingOffset>() ?? new GameObject("MainCameraFacingOffset").AddComponent<MainCameraFacingOffset>());
        public bool IsEnabled { get; private set; } = true;
        void Awake() { if (instance == null) instance = this; }
        public void SeIsEnabled(bool value) => IsEnabled = value;
    }
}

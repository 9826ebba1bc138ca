/*
 * Holds an invert flag, a transform, a sky controller, a curve and a skybox material. Unity calls
 * OnEnable on enabling and LateUpdate every frame, and both have empty bodies.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Utility
{
    public class RotateWithSkybox : MonoBehaviour
    {
        public bool invert;
        public Transform sunMoonRiseSetXRotation;
        public AzureSky_Controller skyController;
        public AnimationCurve minMaxXRotation;

        public Material _skyboxMaterial;

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnEnable() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LateUpdate() { }
        #endregion
    }
}

/*
 * Component referencing a CurvySpline and a position from 0 to 1 along it; OnValidate runs in the
 * editor when inspector values change, and SetPosition is its other entry point.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Utility
{
    public class SnapTransformToSpline : MonoBehaviour
    {
        public CurvySpline spline;
        [Range(0, 1)]
        public float position;

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnValidate() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPosition() { }
        #endregion
    }
}

using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Utility
{
    [System.Serializable]
    public class MinMaxRange
    {
        public float rangeStart;
        public float rangeEnd;

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetRandomValue() { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool InRange(float inValue) { return default; }
        #endregion
    }
}

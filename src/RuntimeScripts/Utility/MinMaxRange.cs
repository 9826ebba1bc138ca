/*
 * Serializable float range that tests membership and draws random values, keeping the last value
 * drawn by PickRandomValue in _currentValue for CurrentValue.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Utility
{
    [System.Serializable]
    public class MinMaxRange
    {
        public float rangeStart;
        public float rangeEnd;
        public float _currentValue;

        public MinMaxRange() { }
        public MinMaxRange(float inStart, float inEnd) { rangeStart = inStart; rangeEnd = inEnd; }

        #region Set/Get
        public float CurrentValue => _currentValue;
        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetRandomValue() { return Random.Range(rangeStart, rangeEnd); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool InRange(float inValue) { return inValue >= rangeStart && inValue <= rangeEnd; }
        public float PickRandomValue() { return _currentValue = GetRandomValue(); }
        #endregion
    }
}

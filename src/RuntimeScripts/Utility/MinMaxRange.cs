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
        public float x { get => rangeStart; set => rangeStart = value; }
        public float y { get => rangeEnd; set => rangeEnd = value; }
        public float min { get => rangeStart; set => rangeStart = value; }
        public float max { get => rangeEnd; set => rangeEnd = value; }
        public float MinValue { get => rangeStart; set => rangeStart = value; }
        public float MaxValue { get => rangeEnd; set => rangeEnd = value; }
        public float CurrentValue => _currentValue;
        public float RandomInRange => GetRandomValue();
        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetRandomValue() { return Random.Range(rangeStart, rangeEnd); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool InRange(float inValue) { return inValue >= rangeStart && inValue <= rangeEnd; }
        public float PickRandomValue() { return _currentValue = GetRandomValue(); }
        public bool IsWithinRange(float inValue) { return InRange(inValue); }
        public bool Contains(float inValue) { return InRange(inValue); }
        #endregion
    }
}

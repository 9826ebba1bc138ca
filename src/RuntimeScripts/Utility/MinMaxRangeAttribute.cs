/*
 * Stores a lower and an upper float limit, read-only, on a property attribute for a field.
 */
using UnityEngine;

namespace TalneRex.Utility
{
    public class MinMaxRangeAttribute : PropertyAttribute
    {
        public readonly float minLimit;
        public readonly float maxLimit;

        public MinMaxRangeAttribute(float inMinLimit, float inMaxLimit)
        {
            minLimit = inMinLimit;
            maxLimit = inMaxLimit;
        }
    }
}

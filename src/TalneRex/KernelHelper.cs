using System.Collections.Generic;

namespace TalneRex
{
    // Tuning values by key (difficulty multipliers, transition speeds) that the game's settings fill in.
    public static class KernelHelper
    {
        /// <summary>
        /// One table for the whole run, shared by every caller.
        /// </summary>
        public static readonly Dictionary<string, float> _floatValues = new Dictionary<string, float>();

        public static void SetKeyFloatValue(string inKey, float inValue)
        {
            // Setting a key again overwrites it. A null key throws, as Dictionary rejects it.
            _floatValues[inKey] = inValue;
        }

        // A key nobody set leaves things as they are: the neutral multiplier.
        public static float GetKeyFloatValue(string inKey, float inDefault = 1f)
        {
            float value;
            // The null check keeps a missing key from throwing here.
            return !string.IsNullOrEmpty(inKey) && _floatValues.TryGetValue(inKey, out value) ? value : inDefault;
        }
    }
}

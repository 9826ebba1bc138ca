/*
 * Colors live in one static dictionary for the whole run, keyed by a string the caller's format
 * builds from category and name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.Manager
{
    // Tunable settings by category and name: a setting keeps its first (default) value until it is changed.
    public static class ML
    {
        public const string CATEGORY_TIME = "Time";
        public const string tNAME_TIME_DILATION = "Time Dilation";
        public const string tDESCRIPTION_TIME_DILATION = "The screen tint while time is dilated";
        public const string formatter = "{0}: {1}";

        public static Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public static Color LoadColor(string inCategory, string inName, string inDescription, string inFormatter, bool inSave, Color inDefault)
        {
            // With formatter "{0}: {1}", category Time and name Time Dilation give the key "Time:
            // Time Dilation".
            string key = string.Format(inFormatter, inCategory, inName);
            Color color;
            if (!_colors.TryGetValue(key, out color))
            {
                // Only a key's first lookup stores its default; a later call's default is ignored.
                color = inDefault;
                _colors[key] = color;
            }
            return color;
        }
    }
}

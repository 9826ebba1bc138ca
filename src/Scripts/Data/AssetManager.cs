using System.Collections.Generic;
using System.IO;
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;

namespace TalneRex
{
    public class AssetManager
    {
        public const string ColorsPath = "UI/Colors";

        public static AssetManager _instance;
        public static Dictionary<string, Color> _colors;

        // The color table as the data file holds it: the engine's JSON reader fills arrays of serializable classes, not dictionaries.
        [System.Serializable]
        public class NamedColor
        {
            public string name;
            public Color color;
        }

        [System.Serializable]
        public class ColorTable
        {
            public NamedColor[] colors;
        }

        public static AssetManager Get()
        {
            return _instance ?? (_instance = new AssetManager());
        }

        /// <summary>
        /// A named UI color from the color table in the data folder; white when it has none of that name.
        /// </summary>
        public static Color GetColor(string inName)
        {
            if (_colors == null)
            {
                string file = Path.Combine(AddressableCache.Instance.DataRoot, ColorsPath + AddressableCache.DataExtension);
                _colors = new Dictionary<string, Color>();
                if (File.Exists(file))
                    foreach (NamedColor named in JsonUtility.FromJson<ColorTable>(File.ReadAllText(file)).colors)
                        _colors[named.name] = named.color;
            }

            Color res;
            return inName != null && _colors.TryGetValue(inName, out res) ? res : Color.white;
        }

        /// <summary>
        /// Make a request for the static data file at the path.
        /// </summary>
        public bool LoadRequestSD(string inPath, out LoadRequest outRequest)
        {
            outRequest = string.IsNullOrEmpty(inPath) ? null : new LoadRequest(inPath);
            return outRequest != null;
        }
    }
}

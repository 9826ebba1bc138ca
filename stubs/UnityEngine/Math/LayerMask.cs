// Stand-in for UnityEngine: LayerMask (the project's layer table: Unity's built-in names, others given the next free
// user layer when first named, or set with LayerMask.SetLayerName).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }

        // Stand-in only: the project's layer table (Unity keeps it in TagManager settings). Null or "" clears it.
        public static void SetLayerName(int layer, string name)
        {
            if (layer < 0 || layer > 31) throw new ArgumentOutOfRangeException(nameof(layer));
            names[layer] = string.IsNullOrEmpty(name) ? null : name;
        }

        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < 32; i++) if (names[i] != null && names[i] == layerName) return i;
            for (int i = 8; i < 32; i++) if (names[i] == null) { names[i] = layerName; return i; }
            return -1;
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l != -1) mask |= 1 << l; }
            return mask;
        }

        public override string ToString() => m_Mask.ToString();
    }
}

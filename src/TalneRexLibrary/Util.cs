/*
 * Debug drawing of a rotated box, and layer masks built from layer names.
 */
using UnityEngine;

namespace TalneRexLibrary
{
    public static class Util
    {
        // Draws the edges of a box with the debug lines.
        public static void DrawBox(Vector3 inCenter, Quaternion inRotation, Vector3 inSize)
        {
            Vector3 h = inSize * 0.5f;
            Vector3[] c = new Vector3[8];
            // Bits 0, 1 and 2 of i pick -half or +half on x, y and z: i = 5 (binary 101) gives
            // (+x, -y, +z).
            for (int i = 0; i < 8; i++)
                c[i] = inCenter + inRotation * new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
            // Each edge joins two corners one bit apart; drawing only from the corner where that
            // bit is clear draws each of the 12 edges once.
            for (int i = 0; i < 8; i++)
                for (int bit = 1; bit < 8; bit <<= 1)
                    if ((i & bit) == 0)
                        Debug.DrawLine(c[i], c[i | bit]);
        }
    }

    public static class VectorUtils
    {
        public static readonly LayerMask GROUND_LAYER = LayerMask.GetMask("Default", "Ground", "Terrain");

        public static LayerMask GetLayerMaskFromLayerString(string inLayerName)
        {
            return LayerMask.GetMask(inLayerName);
        }
    }
}

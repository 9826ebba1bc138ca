/*
 * Wraps Debug.DrawLine and Debug.DrawRay, which show in the Scene view, and builds points, a
 * cylinder and a capsule from lines. The overloads differ only in argument order and whether a
 * duration is passed; with no duration, the lines last one frame.
 */
using UnityEngine;

namespace TalneRex.Utility
{
    // Debug shapes drawn with lines.
    public static class MyDebug
    {
        public static void DrawLine(Vector3 inStart, Vector3 inEnd, Color inColor, float inDuration = 0f) { Debug.DrawLine(inStart, inEnd, inColor, inDuration); }
        /// <summary>
        /// Same as the overload above, with duration before colour.
        /// </summary>
        public static void DrawLine(Vector3 inStart, Vector3 inEnd, float inDuration, Color inColor) { Debug.DrawLine(inStart, inEnd, inColor, inDuration); }

        // A line and, from its end, the given direction.
        public static void DrawLine(Vector3 inStart, Vector3 inEnd, Vector3 inDirection, Color inColor)
        {
            Debug.DrawLine(inStart, inEnd, inColor);
            Debug.DrawRay(inEnd, inDirection, inColor);
        }

        public static void DrawRay(Vector3 inStart, Vector3 inDirection, Color inColor) { Debug.DrawRay(inStart, inDirection, inColor); }

        /// <summary>
        /// Uses the same size on all three axes.
        /// </summary>
        public static void DrawPoint(Vector3 inPoint, float inSize, Color inColor) { DrawPoint(inPoint, Vector3.one * inSize, inColor); }

        // A cross of the given size along the world axes.
        public static void DrawPoint(Vector3 inPoint, Vector3 inSize, Color inColor, float inDuration = 0f)
        {
            // Each line spans the full size on its axis: size 0.2 runs from -0.1 to +0.1.
            Vector3 h = inSize * 0.5f;
            Debug.DrawLine(inPoint - Vector3.right * h.x, inPoint + Vector3.right * h.x, inColor, inDuration);
            Debug.DrawLine(inPoint - Vector3.up * h.y, inPoint + Vector3.up * h.y, inColor, inDuration);
            Debug.DrawLine(inPoint - Vector3.forward * h.z, inPoint + Vector3.forward * h.z, inColor, inDuration);
        }

        public static void DrawCylinder(Vector3 inBase, Vector3 inUp, float inRadius, float inHeight, Color inColor)
        {
            // Finds a side perpendicular to inUp by crossing twice, using world right when inUp is
            // parallel to forward; a zero inUp gives no side.
            Vector3 side = Vector3.Cross(inUp, Vector3.Cross(inUp, Vector3.forward).sqrMagnitude > 0f ? Vector3.forward : Vector3.right).normalized * inRadius;
            // Two edges on opposite sides, each inHeight long along inUp.
            Debug.DrawRay(inBase + side, inUp.normalized * inHeight, inColor);
            Debug.DrawRay(inBase - side, inUp.normalized * inHeight, inColor);
        }

        public static void DrawCapsule(Vector3 inStart, Vector3 inEnd, float inRadius, Color inColor)
        {
            // The axis runs from start to end, with a cross as wide as the diameter drawn at each
            // end.
            DrawCylinder(inStart, inEnd - inStart, inRadius, (inEnd - inStart).magnitude, inColor);
            DrawPoint(inStart, inRadius * 2f, inColor);
            DrawPoint(inEnd, inRadius * 2f, inColor);
        }
    }
}

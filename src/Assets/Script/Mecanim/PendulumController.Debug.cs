/*
 * Forwards a point-drawing call, unchanged, to the debug helper's DrawPoint.
 */
using UnityEngine;

public partial class PendulumController
{
    public static void DrawPoint(Vector3 inPoint, Vector3 inSize, Color inColor, float inDuration)
    {
        TalneRex.Utility.MyDebug.DrawPoint(inPoint, inSize, inColor, inDuration);
    }
}

using UnityEngine;

public partial class PendulumController
{
    // A cross of the given size at the point.
    public static void DrawPoint(Vector3 inPoint, Vector3 inSize, Color inColor, float inDuration)
    {
        Debug.DrawLine(inPoint - Vector3.right * inSize.x * 0.5f, inPoint + Vector3.right * inSize.x * 0.5f, inColor, inDuration);
        Debug.DrawLine(inPoint - Vector3.up * inSize.y * 0.5f, inPoint + Vector3.up * inSize.y * 0.5f, inColor, inDuration);
        Debug.DrawLine(inPoint - Vector3.forward * inSize.z * 0.5f, inPoint + Vector3.forward * inSize.z * 0.5f, inColor, inDuration);
    }
}

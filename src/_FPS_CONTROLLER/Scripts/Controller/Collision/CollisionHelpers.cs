using UnityEngine;

// The physics scene seen by the deforming collisions, synced once a frame before their meshes are baked. The physics here
// reads transforms when it queries, so there is nothing to sync.
public static class CustomPhysics
{
    public static void SyncTransforms() { }
}

public static class CameraCollision
{
    [Tooltip("How far off a ledge the ledge casts start")]
    public static float _LedgeDistance = 0.05f;
}

// Barycentric steps inside a triangle: a tiny move toward each corner, and the direction of each corner.
public static class MeshHelper
{
    public static readonly Vector3[] _TriangleMoveCoordinates =
    {
        new Vector3(0.02f, -0.01f, -0.01f),
        new Vector3(-0.01f, 0.02f, -0.01f),
        new Vector3(-0.01f, -0.01f, 0.02f)
    };

    public static readonly Vector3[] _TriangleBarycentricDirections = { Vector3.right, Vector3.up, Vector3.forward };
}

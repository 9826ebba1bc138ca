using UnityEngine;

// Vector and reach tests shared by the hook's physics.
public static class PGameStatics
{
    // The direction of the vector, or zero when it is too short to have one.
    public static Vector3 SafeNormalized(Vector3 inVector)
    {
        float magnitude = inVector.magnitude;
        return magnitude > 1e-5f ? inVector / magnitude : Vector3.zero;
    }

    // The target probe lies ahead of the camera and of the forward direction, and nothing but the owner stands between the probes.
    public static bool ProximityAndRaycast(Transform inOwner, Transform inCamera, Voloid inFrom, Voloid inTo, Vector3 inForward)
    {
        if (Vector3.Dot(inTo.position - inCamera.position, inCamera.forward) <= 0f || Vector3.Dot(inTo.position - inFrom.position, inForward) < 0f)
            return false;
        RaycastHit hit;
        return !Physics.Linecast(inFrom.position, inTo.position, out hit) || hit.transform.IsChildOf(inOwner);
    }
}

// Stand-in for Math3d (the Unify Community wiki's vector helpers): the projection that the game calls.
using UnityEngine;

public class Math3d
{
    // The part of vector that lies in the plane with the normal planeNormal.
    public static Vector3 ProjectVectorOnPlane(Vector3 planeNormal, Vector3 vector)
    {
        return vector - (Vector3.Dot(vector, planeNormal) * planeNormal);
    }
}

using UnityEngine;

public class GrapplingHookRope : MonoBehaviour
{
    public Transform[] bones;
    public Renderer render;

    public void SetPositions(Vector3[] points, Vector3 endPointLookAt)
    {
        int i = 0;
        for (; i < points.Length; ++i)
        {
            bones[i].position = points[i];
            bones[i].LookAt(endPointLookAt);
        }

        for (; i < bones.Length; ++i)
        {
            bones[i].position = points[points.Length-1];
            bones[i].LookAt(endPointLookAt);
        }
        render.enabled = endPointLookAt != Vector3.zero;
    }
}

/*
 * Places a chain of rope bones along the given points, optionally cut to the first Range points;
 * every bone faces the last drawn point, spare bones pile onto that point, and a zero end point
 * hides the rope.
 */
using UnityEngine;

public class GrapplingHookRope : MonoBehaviour
{
    public Transform[] bones;
    public Renderer render;
    [Tooltip("How many of the points the rope is drawn through; 0 draws them all")]
    public int Range;

    // Draws the rope through its points, looking down it to the last one drawn.
    public void RopeDraw(Vector3[] points)
    {
        // For example, Range 3 with 5 points keeps 3 and looks at points[2], while Range 0 keeps
        // all 5.
        int count = Range > 0 ? Mathf.Min(Range, points.Length) : points.Length;
        if (count < points.Length)
            System.Array.Resize(ref points, count);
        SetPositions(points, points[count - 1]);
    }

    public void SetPositions(Vector3[] points, Vector3 endPointLookAt)
    {
        int i = 0;
        for (; i < points.Length; ++i)
        {
            bones[i].position = points[i];
            bones[i].LookAt(endPointLookAt);
        }

        // Leftover bones collapse onto the final point so none keep an earlier position.
        for (; i < bones.Length; ++i)
        {
            bones[i].position = points[points.Length-1];
            bones[i].LookAt(endPointLookAt);
        }
        render.enabled = endPointLookAt != Vector3.zero;
    }
}

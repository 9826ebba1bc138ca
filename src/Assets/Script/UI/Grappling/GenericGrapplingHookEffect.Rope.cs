using UnityEngine;

// The rope's drawing: its points, the hook's head and the point that runs along the curve, the line's texture.
public partial class GenericGrapplingHookEffect
{
    public LineRenderer shootLine;
    [Tooltip("The hook's head, kept at the end of the shot")]
    public GameObject headObj;
    [Tooltip("Runs along the rope's curve as it shoots out and reels back")]
    public Transform highlightPoint;
    public Vector4 v4Texture;

    // Where the shot is headed.
    public Vector3 _curShootPosition => _end;

    public void Awake()
    {
        _points = new Vector3[ropePointCount];
    }

    // The point at t along the cubic Bezier curve from p0 to p3 with handles p1 and p2.
    public Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        float u = 1f - t;
        return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
    }
}

// Stand-in for Curvy Splines (the global-namespace API of Curvy 1.x as the game calls it, and FluffyUnderware.Curvy.AlignToSpline): a spline through its control points with positions, tangents, length and clamping.
using System.Collections.Generic;
using UnityEngine;

public enum CurvyClamping { Clamp, Loop, PingPong }

public class CurvySplineBase : MonoBehaviour
{
    public bool IsInitialized { get; protected set; }
}

// A Catmull-Rom spline through its control points: the spline's child transforms, in order, in the spline's local space.
// TF runs from 0 at the first control point to 1 at the last (or back at the first when Closed). Lengths come from
// Granularity samples per segment, rebuilt whenever a control point moves.
public class CurvySpline : CurvySplineBase
{
    public enum AutoFMethodEnum { MoveConsistently, EvenlySpaced }
    public AutoFMethodEnum AutoFMethod = AutoFMethodEnum.EvenlySpaced;
    public bool Closed, EnableConnections;
    public int Granularity = 20;
    public float _cacheDensity = 1f;
    public ConnectionInstance[] connections = new ConnectionInstance[0];

    Vector3[] points = new Vector3[0];
    float[] tfs = { 0f }, distances = { 0f };

    void Start() { Refresh(); IsInitialized = true; }

    int SegmentCount { get { Refresh(); return points.Length < 2 ? 0 : Closed ? points.Length : points.Length - 1; } }
    public float Length { get { Refresh(); return distances[distances.Length - 1]; } }
    public float blockLength => SegmentCount > 0 ? 1f / SegmentCount : 0f;
    public float[] TimeStampsTFs { get { Refresh(); return tfs; } }
    public float[] TimeStampsDistances { get { Refresh(); return distances; } }

    Vector3 Interpolate(float tf) => Sample(tf, false);
    Vector3 GetTangent(float tf) => Sample(tf, true).normalized;
    public Vector3 InterpolateByDistance(float distance) => Interpolate(DistanceToF(distance));
    public Quaternion GetOrientationFast(float tf)
    {
        var t = GetTangent(tf);
        // Up is always world up here, unlike Curvy, which builds the rotation from the spline's
        // own up vectors.
        return t == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(t, Vector3.up);
    }
    public Quaternion GetOrientationFastCached(float tf) => GetOrientationFast(tf);

    public float DistanceToF(float distance)
    {
        Refresh();
        if (distance <= 0f) return 0f;
        for (int i = 1; i < distances.Length; i++)
            if (distances[i] >= distance)
                return Mathf.Lerp(tfs[i - 1], tfs[i], Mathf.InverseLerp(distances[i - 1], distances[i], distance));
        return 1f;
    }

    // Whether tf, clamped to the spline, lies past its start.
    public bool ComputeClamped(float tf) => Mathf.Clamp01(tf) > 0f;

    public void ClampF(ref float tf, CurvyClamping clamping)
    {
        switch (clamping)
        {
            case CurvyClamping.Loop: tf = Mathf.Repeat(tf, 1f); break;
            case CurvyClamping.PingPong: tf = Mathf.PingPong(tf, 1f); break;
            default: tf = Mathf.Clamp01(tf); break;
        }
    }

    public void RefreshConnections() => connections = GetComponentsInChildren<ConnectionInstance>();

    // The connection nearest to tf, within half a length sample of it.
    public ConnectionInstance getConnectionAtF(float tf)
    {
        float tolerance = 0.5f / Mathf.Max(1, SegmentCount * Granularity);
        ConnectionInstance best = null;
        foreach (var c in connections)
            if (c != null && Mathf.Abs(c.tf - tf) <= tolerance && (best == null || Mathf.Abs(c.tf - tf) < Mathf.Abs(best.tf - tf))) best = c;
        return best;
    }

    void Refresh()
    {
        var current = new List<Vector3>();
        foreach (Transform child in transform) current.Add(child.localPosition);
        bool same = current.Count == points.Length;
        for (int i = 0; same && i < points.Length; i++) same = points[i] == current[i];
        if (same) return;
        points = current.ToArray();
        int steps = SegmentCount * Mathf.Max(1, Granularity);
        tfs = new float[steps + 1];
        distances = new float[steps + 1];
        for (int i = 1; i <= steps; i++)
        {
            tfs[i] = (float)i / steps;
            distances[i] = distances[i - 1] + Vector3.Distance(Sample(tfs[i - 1], false), Sample(tfs[i], false));
        }
    }

    // The point (or the derivative by the segment's own parameter) of the Catmull-Rom curve at tf.
    Vector3 Sample(float tf, bool derivative)
    {
        int segments = SegmentCount;
        if (segments == 0) return points.Length == 1 && !derivative ? points[0] : Vector3.zero;
        float f = Mathf.Clamp01(tf) * segments;
        int s = Mathf.Min((int)f, segments - 1);
        float t = f - s;
        Vector3 p0 = Point(s - 1), p1 = Point(s), p2 = Point(s + 1), p3 = Point(s + 2);
        if (derivative)
            return 0.5f * ((p2 - p0) + 2f * t * (2f * p0 - 5f * p1 + 4f * p2 - p3) + 3f * t * t * (-p0 + 3f * p1 - 3f * p2 + p3));
        return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t * t + (-p0 + 3f * p1 - 3f * p2 + p3) * t * t * t);
    }

    Vector3 Point(int i) => Closed ? points[(i % points.Length + points.Length) % points.Length] : points[Mathf.Clamp(i, 0, points.Length - 1)];
}

// A connection of the spline at a TF; the spline gathers those among its children with RefreshConnections.
public class ConnectionInstance : MonoBehaviour { public float tf; }

// A connection that joins this spline, at its TF, to positions on other splines.
public class SplinePositionConnection : ConnectionInstance
{
    [System.Serializable] public class SplinePosition { public CurvySpline spline; public float tf; }
    public CurvySpline spline;
    public List<SplinePosition> otherSplines = new List<SplinePosition>();
    public bool ConnectUsingOtherSplinesTF;
}

namespace FluffyUnderware.Curvy
{
    public class AlignToSpline : MonoBehaviour { public Transform LookAtWorldPosition; }
}

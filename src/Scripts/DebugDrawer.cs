/*
 * Draws wire boxes, closed polylines, spheres and capsules with Debug.DrawLine. Sphere and Capsule
 * only carry the shape, and DrawCapsule builds on DrawSphere.
 */
using UnityEngine;

public struct Sphere
{
    public Vector3 center;
    public float radius;
    public Sphere(Vector3 inCenter, float inRadius) { center = inCenter; radius = inRadius; }
}

public struct Capsule
{
    public Vector3 start;
    public Vector3 end;
    public float radius;
    public Capsule(Vector3 inStart, Vector3 inEnd, float inRadius) { start = inStart; end = inEnd; radius = inRadius; }
}

// Line drawings of shapes for the debug views.
public static class DebugDrawer
{
    public static void DrawBoxLocal(Vector3 center, Vector3 rotation, Vector3 size, float duration, Color color)
    {
        Quaternion rot = Quaternion.Euler(rotation);
        Vector3 h = size * 0.5f;
        Vector3[] c = new Vector3[8];
        // Bits 0, 1 and 2 of i choose the x, y and z sign; a clear bit picks the minus half, so
        // corner 5 (binary 101) is (+x, -y, +z) before rotation.
        for (int i = 0; i < 8; i++)
            c[i] = center + rot * new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
        // Each edge joins two corners that differ in one bit. Drawing only from the corner with
        // that bit clear draws each of the 12 edges once.
        for (int i = 0; i < 8; i++)
            for (int bit = 1; bit < 8; bit <<= 1)
                if ((i & bit) == 0)
                    Debug.DrawLine(c[i], c[i | bit], color, duration);
    }

    public static void DrawCloseSegments(Vector3[] points, Color color)
    {
        // The modulo closes the loop back to the first point; one point draws a zero-length line.
        for (int i = 0; i < points.Length; i++)
            Debug.DrawLine(points[i], points[(i + 1) % points.Length], color);
    }

    public static void DrawSphere(Sphere sphere, Color color)
    {
        // Three unrotated 16-segment circles, in the XY, XZ and YZ planes.
        const int steps = 16;
        for (int i = 0; i < steps; i++)
        {
            float a = Mathf.PI * 2 * i / steps, b = Mathf.PI * 2 * (i + 1) / steps;
            Vector3 p = new Vector3(Mathf.Cos(a), Mathf.Sin(a)), q = new Vector3(Mathf.Cos(b), Mathf.Sin(b));
            Debug.DrawLine(sphere.center + p * sphere.radius, sphere.center + q * sphere.radius, color);
            Debug.DrawLine(sphere.center + new Vector3(p.x, 0, p.y) * sphere.radius, sphere.center + new Vector3(q.x, 0, q.y) * sphere.radius, color);
            Debug.DrawLine(sphere.center + new Vector3(0, p.x, p.y) * sphere.radius, sphere.center + new Vector3(0, q.x, q.y) * sphere.radius, color);
        }
    }

    public static void DrawCapsule(Capsule capsule, Color color)
    {
        DrawSphere(new Sphere(capsule.start, capsule.radius), color);
        DrawSphere(new Sphere(capsule.end, capsule.radius), color);
        // The side lines are offset by the radius along world x and z, not across the capsule's
        // own axis.
        foreach (Vector3 side in new[] { Vector3.right, Vector3.left, Vector3.forward, Vector3.back })
            Debug.DrawLine(capsule.start + side * capsule.radius, capsule.end + side * capsule.radius, color);
    }
}

using UnityEngine;

// A vector in the vertical plane as length and elevation (radians above the horizontal), for the player's slide and fall speeds.
public static class CoreMath
{
    public struct Polar2D
    {
        public float r;
        public float theta;

        public Polar2D(float inR, float inTheta)
        {
            r = inR;
            theta = inTheta;
        }

        public Polar2D(Vector3 inVector)
        {
            r = inVector.magnitude;
            theta = Mathf.Atan2(inVector.y, new Vector2(inVector.x, inVector.z).magnitude);
        }

        public Polar2D Mul(float inScale) { return new Polar2D(r * inScale, theta); }

        // The vector along the horizontal direction of the given one, raised by the elevation.
        public Vector3 ToVector3He(Vector3 inHorizontal)
        {
            Vector3 flat = new Vector3(inHorizontal.x, 0f, inHorizontal.z).normalized;
            return flat * (r * Mathf.Cos(theta)) + Vector3.up * (r * Mathf.Sin(theta));
        }
    }

    public static readonly Polar2D polar2D_up = new Polar2D(1f, Mathf.PI * 0.5f);
    public static readonly Polar2D polar2D_right = new Polar2D(1f, 0f);

    // The value kept within the length and the elevation that the two bounds span.
    public static Polar2D Polerp(Polar2D inValue, Polar2D inA, Polar2D inB)
    {
        return new Polar2D(Mathf.Clamp(inValue.r, Mathf.Min(inA.r, inB.r), Mathf.Max(inA.r, inB.r)),
            Mathf.Clamp(inValue.theta, Mathf.Min(inA.theta, inB.theta), Mathf.Max(inA.theta, inB.theta)));
    }

    // The vector's horizontal part with the vertical part of the other.
    public static Vector3 ToVector3He(this Vector3 inVector, Vector3 inVertical)
    {
        return new Vector3(inVector.x, inVertical.y, inVector.z);
    }
}

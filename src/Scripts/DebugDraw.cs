using TalneRex.UI;
using UnityEngine;

public class DebugDraw
{
    public enum Type { Arrow, Box, CloseSegments, Sphere, Capsule }

    public Color color;
    public Type type;
    public Vector3 start;
    public Vector3 end;
    public Vector3 vector;
    public Vector3 vector2;
    public Vector3[] points;
    public float radius;
    public bool debugBreak;

    public virtual void Draw()
    {
        switch (type)
        {
            case Type.Arrow: new DebugArrow { draw = true, arrowStart = start, arrowDirection = vector, color = color }.Draw(); break;
            case Type.Box: DebugDrawer.DrawBoxLocal(start, vector, vector2, 10, color); break;
            case Type.CloseSegments: DebugDrawer.DrawCloseSegments(points, color); break;
            case Type.Sphere: DebugDrawer.DrawSphere(new Sphere(start, radius), color); break;
            case Type.Capsule: DebugDrawer.DrawCapsule(new Capsule(start, end, radius), color); break;
        }
        if (debugBreak)
            Debug.Break();
    }

    public virtual Vector3 LabelPosiion => Vector3.zero;
}

public class DebugArrow : DebugDraw
{
    public bool draw;
    public Vector3 arrowStart;
    public Vector3 arrowDirection;
    public override void Draw()
    {
        if (draw)
        {
            float a;
            float length = arrowDirection.magnitude;
     
            Vector3 right = Vector3.Cross (arrowDirection, Vector3.up).normalized * length;
            Vector3 forward = Vector3.Cross(right, arrowDirection).normalized * length;
     
            Matrix4x4 matrix = new Matrix4x4 ();
     
            matrix [0] = right.x;
            matrix [1] = right.y;
            matrix [2] = right.z;
     
            matrix [4] = arrowDirection.x;
            matrix [5] = arrowDirection.y * -1;
            matrix [6] = arrowDirection.z;
     
            matrix [8] = forward.x;
            matrix [9] = forward.y;
            matrix [10] = forward.z;
     
            Vector3 vertex, vertexA, vertexB;
     
            float scaler = 1f / 12;
     
            vertexA = arrowStart + arrowDirection * 0.8f;
            vertexB = arrowStart + arrowDirection;
     
            for (int i = 1; i < 13; i++)
            {
                a = 2f * Mathf.PI * i * scaler;
     
                vertex = vertexA + matrix.MultiplyPoint3x4 (new Vector3 (Mathf.Cos (a), 0, Mathf.Sin (a))) * 0.2f;

                Debug.DrawLine(arrowStart, vertex, color);
                Debug.DrawLine(vertex, vertexB, color);
            }

            Debug.DrawLine(arrowStart, arrowStart + arrowDirection, color); 
        }
    }

    public override Vector3 LabelPosiion => arrowStart;
}

public class DebugBox : DebugDraw
{
    public bool draw;
    public override void Draw()
    {
        if (draw)
            DebugDrawer.DrawBoxLocal(center, rotation, size, 10, color);
    }
    public Vector3 center;
    public Vector3 rotation;
    public Vector3 size;

    public override Vector3 LabelPosiion => center;
}

public class DebugCloseSegments : DebugDraw
{

    public bool draw;
    public Vector3[] points;
    public override void Draw() {
        #if UNITY_EDITOR
        if (draw)
            DebugDrawer.DrawCloseSegments(points, color);
        #endif
    }

    public override Vector3 LabelPosiion => points[0];
}



public class DebugSphere : DebugDraw
{
    public bool draw;
    public Vector3 center;
    public float radius;
    public override void Draw()
    {
        if(draw)
            DebugDrawer.DrawSphere(new Sphere(center, radius), color);
    }

    public override Vector3 LabelPosiion => center;
}

public class DebugCapsule : DebugDraw
{
    public Vector3 start;
    public Vector3 end;
    public float radius;

    public override void Draw()
    {
        DebugDrawer.DrawCapsule(
            new Capsule(start, end, radius),
            color);
    }

    public override Vector3 LabelPosiion => start;
}

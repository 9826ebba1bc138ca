using System.Collections.Generic;
using UnityEngine;

// The terrain as the character's moves see it: its kind under a point, the paths that bodies press into it, and casts along it.
public static class TerrainRendering
{
    public enum TerrainType
    {
        Default,
        Water
    }

    public enum Season
    {
        Summer,
        Winter
    }

    public struct LinecastResult
    {
        public bool Hit;
        public RaycastHit hit;

        public Vector3 Normal { get { return hit.normal; } }
    }

    public struct DeformPoint
    {
        public Vector3 position;
        public float strength;
        public float radius;
    }

    [Tooltip("How many path deforms are kept")]
    public static int maxDeformPoints = 64;
    public static readonly List<DeformPoint> deformPoints = new List<DeformPoint>();

    // Presses a path into the terrain (snow) around the point.
    public static void DeformPathObject(Vector3 inPosition, float inStrength, float inRadius)
    {
        deformPoints.Add(new DeformPoint { position = inPosition, strength = inStrength, radius = inRadius });
        if (deformPoints.Count > maxDeformPoints)
            deformPoints.RemoveAt(0);
    }

    public static LinecastResult LinecastGetHit(Ray inRay, float inDistance, int inLayerMask)
    {
        LinecastResult result;
        result.Hit = Physics.Raycast(inRay, out result.hit, inDistance, inLayerMask);
        return result;
    }
}

public static class GameLayers
{
    public const int Water = 4;

    // Water where the point is inside a water volume, else the default ground.
    public static TerrainRendering.TerrainType GetTerrainType(Vector3 inPosition)
    {
        Collider[] inside = Physics.OverlapSphere(inPosition, 0f, 1 << Water, QueryTriggerInteraction.Collide);
        return inside.Length > 0 ? TerrainRendering.TerrainType.Water : TerrainRendering.TerrainType.Default;
    }

    // Snow covered ground (a surface designated as snow) is winter, the rest summer.
    public static TerrainRendering.Season GetTerrainSeason(RaycastHit inHit)
    {
        GroundSurfaceDesignator designator = inHit.collider != null ? inHit.collider.GetComponentInParent<GroundSurfaceDesignator>() : null;
        return designator != null && designator.info.surfaceType == GroundSurfaceType.Snow ? TerrainRendering.Season.Winter : TerrainRendering.Season.Summer;
    }
}

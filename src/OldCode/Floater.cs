/*
 * Prepares the data a buoyancy simulation needs for a rigid body: its displaced volume from mass
 * and density, the resulting Archimedes force, and sample points spread over the collider's
 * bounds. Refresh, run from Start, finds the collider and rigidbody if unset and computes the
 * force. SliceIntoVoxels then lays a slicesPerAxis-cubed grid over the bounds and optionally
 * filters it. WeldPoints merges the closest pairs until at most voxelsLimit points remain. The
 * depth and relativeMass properties derive further values from these fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Floater : MonoBehaviour
{

    public Collider col; 
    public Rigidbody rb; 

    [Tooltip("Around about 1000 density the item will no longer float to the surface it will stay just under. Go higher for items to just sink to the bottom.")]
    [InspectorButton("Refresh", "Refresh", 200f, false)]
    public float density = 500;

    [Tooltip("If in water with a current, a higher number here will slow this floater down.")]
    public float waterDrag = 1;

    /// <summary>
    /// Grid resolution per axis; the grid holds its cube, e.g. 4 gives 64 candidate points before
    /// welding.
    /// </summary>
    public int slicesPerAxis = 4;
    public bool isConcave = false;

    public const float DAMPFER = 0.1f;

    public const float WATER_DENSITY = 1000f;

    [HideInInspector] public float voxelHalfHeight;
    [HideInInspector] public Vector3 localArchimedesForce;
    [HideInInspector] public List<Vector3> voxels;
    /// <summary>
    /// Upper bound on points kept; WeldPoints merges pairs until the count drops to it.
    /// </summary>
    public int voxelsLimit = 16;

    /// <summary>
    /// Consulted only when slicing with concave set.
    /// </summary>
    public bool isMeshCollider;

    // How deep under the surface this floater is fully submerged.
    public float depth { get { return Mathf.Max(voxelHalfHeight * 4f, 0.01f); } }

    // The body's mass as the water feels it: heavier than its weight when lighter than water.
    public float relativeMass { get { return rb != null ? rb.mass * WATER_DENSITY / Mathf.Max(density, 1f) : 0f; } }
    public void Start()
    {

        Refresh();
    }

    public void Refresh()
    {
        // Both components are looked up if unassigned; Refresh then needs both, as it reads
        // rb.mass and col.bounds.
        if (col == null)
        {
            col = GetComponent<Collider>();
        }
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
        // Volume is mass over density: mass 10 at density 500 gives 0.02, so the force is 1000 ×
        // 0.02 × gravity, (0, -196.2, 0) with default gravity, twice the weight and in gravity's
        // direction.
        float volume = rb.mass / (density);

        localArchimedesForce = WATER_DENSITY * Physics.gravity * volume;
        voxels = SliceIntoVoxels(isConcave);

        // A quarter of the bounds height, so depth (four times this) equals the full bounds
        // height: 2 units tall gives 0.5 here and depth 2.
        voxelHalfHeight = col.bounds.extents.y / 2f;
    }

    public List<Vector3> SliceIntoVoxels(bool concave)
    {
        // The world bounds size is divided by lossyScale and scaled back at each use, so each cell
        // spans the world size divided by slicesPerAxis.
        Vector3 bounds = Vector3.Scale(col.bounds.size, new Vector3(1f / transform.lossyScale.x, 1f / transform.lossyScale.y, 1f / transform.lossyScale.z));
        Vector3 worldCenter = col.bounds.center;
        Vector3 bottomCorner = worldCenter - 0.5f * Vector3.Scale(bounds, transform.lossyScale);

        List<Vector3> tempVoxels = new List<Vector3>();

        float x = bottomCorner.x;
        for (int ix = 0; ix < slicesPerAxis; ix++)
        {
            x += transform.lossyScale.x * bounds.x / slicesPerAxis;

            float y = bottomCorner.y;
            for (int iy = 0; iy < slicesPerAxis; iy++)
            {
                y += transform.lossyScale.y * bounds.y / slicesPerAxis;

                float z = bottomCorner.z;

                for (int iz = 0; iz < slicesPerAxis; iz++)
                {
                    z += transform.lossyScale.z * bounds.z / slicesPerAxis;

                    Vector3 voxelCenter = new Vector3(x, y, z);
                    // Each axis steps one cell forward then backs off half a cell, giving cell
                    // centres: bounds 0 to 3 with 4 slices give 0.375, 1.125, 1.875 and 2.625.
                    voxelCenter -= 0.5f * new Vector3(transform.lossyScale.x * bounds.x / slicesPerAxis, transform.lossyScale.y * bounds.y / slicesPerAxis, transform.lossyScale.z * bounds.z / slicesPerAxis);

                    // Centres snap to 0.1 units, so those become 0.4, 1.1, 1.9 and 2.6.
                    voxelCenter.x = Mathf.Round(voxelCenter.x * 10.0f) / 10.0f;
                    voxelCenter.y = Mathf.Round(voxelCenter.y * 10.0f) / 10.0f;
                    voxelCenter.z = Mathf.Round(voxelCenter.z * 10.0f) / 10.0f;


                    if (concave)
                    {
                        // For concave shapes a point is kept only if inside; both branches test
                        // the collider's axis-aligned bounds rather than its surface.
                        if (isMeshCollider)
                        {
                            if (Floater.PointIsInsideMeshCollider(col, voxelCenter))
                            {
                                tempVoxels.Add(voxelCenter);
                            }
                        }
                        else if (col.bounds.Contains(voxelCenter))
                        {
                            tempVoxels.Add(voxelCenter);
                        }

                    }
                    else
                    {

                        // Non-concave shapes keep every grid point.
                        tempVoxels.Add(voxelCenter);
                    }

                }
            }
        }
        // The list is welded in place before being returned.
        WeldPoints(tempVoxels, voxelsLimit);
        return tempVoxels;
    }


    public static bool PointIsInsideMeshCollider(Collider c, Vector3 p)
    {
        // ClosestPointOnBounds returns the point itself when it lies inside the bounding box, so a
        // zero distance means inside the box.
        Vector3 closest = c.ClosestPointOnBounds(p);
        float distance = Vector3.Distance(closest, p);
        return distance == 0;
    }

    /// <summary>
    /// Checks every ordered pair, O(n²); the strict comparison keeps the first pair found among
    /// equal distances.
    /// </summary>
    public static void FindClosestPoints(IList<Vector3> list, out int firstIndex, out int secondIndex)
    {
        firstIndex = 0;
        secondIndex = 0;
        float min = float.MaxValue;
        for (int i = 0; i < list.Count; i++)
        {
            var outerPoint = list[i];
            for (int j = 0; j < list.Count; j++)
            {
                if (j == i) continue;
                var distance = Vector3.Distance(list[j], outerPoint);
                if (distance < min)
                {
                    firstIndex = i;
                    secondIndex = j;
                    min = distance;
                }
            }
        }
    }
    public static void WeldPoints(IList<Vector3> list, int targetCount)
    {
        // Each pass replaces the closest pair with its midpoint, lowering the count by one: 64
        // points with a limit of 16 take 48 passes.
        while (list.Count > targetCount)
        {
            int first, second;
            FindClosestPoints(list, out first, out second);
            var firstPoint = list[first];
            var secondPoint = list[second];
            list.RemoveAt(first);
            // Removing the first index shifts later items down by one, so the second index is
            // lowered when it lies above the first.
            list.RemoveAt((first <= second) ? second - 1 : second);
            list.Add(Vector3.Lerp(firstPoint, secondPoint, 0.5f));
        }
    }
}

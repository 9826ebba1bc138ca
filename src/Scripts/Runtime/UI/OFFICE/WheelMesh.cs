/*
 * Bends a source mesh into a wheel segment in both edit and play mode. Each vertex's distance and
 * x position become a radius and an angle, and UVs outside the chosen angular range are marked
 * with x = -1. Update rebuilds only when radius or the range changes, and each rebuild starts from
 * fresh copies of the source mesh's vertices and UVs.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class WheelMesh : MonoBehaviour
{
    [Tooltip("The radius of the wheel part")]
    public float radius;
    [TalneRex.Utility.MinMaxRange(0f, 1f)]
    public TalneRex.Utility.MinMaxRange amount;
    public Mesh _processMesh;
    public Vector3[] _processVertices;
    public Vector2[] _processUVs;
    public float _previousRadius;
    public float _previousStart;
    public float _previousEnd;
    [SerializeField] private Mesh _sourceMesh;

    #region Functions

    public void Awake()
    {
        ResetProcessVerticesUVs();
    }

    public void ResetProcessVerticesUVs()
    {
        var filter = GetComponent<MeshFilter>();
        // The source is recaptured only when none is stored or when the filter now holds a mesh
        // other than the generated one, so repeated rebuilds bend the original data rather than an
        // already bent mesh.
        if (_sourceMesh == null || filter.sharedMesh != _processMesh)
            _sourceMesh = filter.sharedMesh;
        var mesh = _sourceMesh;
        _processMesh = new Mesh();
        _processVertices = (Vector3[])mesh.vertices.Clone();
        _processUVs = (Vector2[])mesh.uv.Clone();
    }

    public void Update()
    {
        if (radius != _previousRadius || amount.rangeStart != _previousStart || amount.rangeEnd != _previousEnd)
        {
            ResetProcessVerticesUVs();
            _previousRadius = radius;
            _previousStart = amount.rangeStart;
            _previousEnd = amount.rangeEnd;
            float maxRatio = radius;
            Vector3[] vertices = _processVertices;
            Vector2[] simplifiedUVs = _processUVs;
            for (var i = 0; i < vertices.Length; i++)
            {
                float R = Mathf.Min(vertices[i].magnitude / maxRatio, 1);
                float r = R - radius;
                // For example, with radius 2, vertex (2, 0, 0) gives R = 1, r = -1 and phi = 0,
                // and lands at (0, -1, 0); a phi of 0.25 gives an arcLength of 0.
                float phi = 0.25f - vertices[i].x / maxRatio * 0.25f;
                float cosPhi = Mathf.Cos(phi * Mathf.PI * 2);
                float sinPhi = Mathf.Sin(phi * Mathf.PI * 2);
                vertices[i] = new Vector3(r * sinPhi, r * cosPhi, 0.0f);
                float arcLength = 2.0f * Mathf.PI * R * Mathf.Min((0.25f - phi), 0.75f + phi);

                // Only vertices inside the unit ratio get new UVs; those at R = 1 keep their
                // source UV x.
                if (R < 1f)
                {
                    if (phi < amount.rangeStart || phi > amount.rangeEnd)
                    {
                        simplifiedUVs[i].x = -1;
                    }
                    else if(arcLength == 0f)
                    {
                        simplifiedUVs[i].x = 0f;
                    }
                    else
                    {
                        simplifiedUVs[i].x = arcLength;
                    }
                }
            }
            _processMesh.vertices = vertices;
            _processMesh.uv = simplifiedUVs;
            GetComponent<MeshFilter>().sharedMesh = _processMesh;
        }
    }

    #endregion
}

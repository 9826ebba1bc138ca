// Stand-in for the mesh simplifier (Utility.MeshSimplifier) that AutoSimplifyAndPrefab calls: simplifies by vertex clustering.
using System.Collections.Generic;
using UnityEngine;

namespace Utility.MeshSimplifier
{
    // Vertices that fall in one cell of a grid over the mesh's bounds merge into their mean; the grid is made coarser
    // until no more than the wanted number of vertices is left. Triangles that collapse are dropped.
    public class UnityMeshSimplifier
    {
        readonly Vector3[] srcVertices;
        readonly int[] srcTriangles;
        Vector3[] vertices;
        int[] triangles;

        public UnityMeshSimplifier(MeshFilter meshFilter)
        {
            var mesh = meshFilter.sharedMesh;
            vertices = srcVertices = mesh != null ? mesh.vertices : new Vector3[0];
            triangles = srcTriangles = mesh != null ? mesh.triangles : new int[0];
        }

        public void SimplifyMeshComplexity(int targetVertexCount)
        {
            vertices = srcVertices; triangles = srcTriangles;
            if (srcVertices.Length <= targetVertexCount || targetVertexCount < 1) return;
            var bounds = new Bounds(srcVertices[0], Vector3.zero);
            foreach (var v in srcVertices) bounds.Encapsulate(v);
            float size = Mathf.Max(bounds.size.x, Mathf.Max(bounds.size.y, bounds.size.z), 1e-6f);
            var map = new int[srcVertices.Length];
            for (int n = Mathf.CeilToInt(Mathf.Pow(srcVertices.Length, 1f / 3f)) + 1; n >= 1; n--)
            {
                var cells = new Dictionary<(int, int, int), int>();
                for (int i = 0; i < srcVertices.Length; i++)
                {
                    var p = (srcVertices[i] - bounds.min) / size * n;
                    var key = (Mathf.Min((int)p.x, n - 1), Mathf.Min((int)p.y, n - 1), Mathf.Min((int)p.z, n - 1));
                    if (!cells.TryGetValue(key, out map[i])) cells[key] = map[i] = cells.Count;
                }
                if (cells.Count <= targetVertexCount || n == 1) { Build(map, cells.Count); return; }
            }
        }

        void Build(int[] map, int count)
        {
            var sums = new Vector3[count];
            var counts = new int[count];
            for (int i = 0; i < map.Length; i++) { sums[map[i]] += srcVertices[i]; counts[map[i]]++; }
            vertices = new Vector3[count];
            for (int i = 0; i < count; i++) vertices[i] = sums[i] / counts[i];
            var tris = new List<int>();
            for (int i = 0; i + 2 < srcTriangles.Length; i += 3)
            {
                int a = map[srcTriangles[i]], b = map[srcTriangles[i + 1]], c = map[srcTriangles[i + 2]];
                if (a != b && b != c && a != c) tris.AddRange(new[] { a, b, c });
            }
            triangles = tris.ToArray();
        }

        public Mesh ToMesh()
        {
            var mesh = new Mesh { vertices = vertices, triangles = triangles };
            mesh.RecalculateNormals();
            return mesh;
        }
    }
}

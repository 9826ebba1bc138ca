// Stand-in for UnityEngine: Mesh (vertex data stored, normals and bounds computed), MeshFilter.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0], m_normals = new Vector3[0];
        Color[] m_colors = new Color[0];
        List<Vector2[]> uvs = new List<Vector2[]> { new Vector2[0], new Vector2[0] };
        List<int[]> subs = new List<int[]> { new int[0] };
        List<string> shapeNames = new List<string>();

        public Mesh() { }
        public Bounds bounds { get; set; }
        /// <summary>
        /// Always true in this stub, while Unity gives false for meshes imported without read/write
        /// access.
        /// </summary>
        public bool isReadable => true;
        public int vertexCount => m_vertices.Length;
        public int blendShapeCount => shapeNames.Count;
        public int subMeshCount
        {
            get => subs.Count;
            set { while (subs.Count < value) subs.Add(new int[0]); if (value >= 0 && subs.Count > value) subs.RemoveRange(value, subs.Count - value); }
        }

        public Vector3[] vertices { get => (Vector3[])m_vertices.Clone(); set => m_vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Vector3[] normals { get => (Vector3[])m_normals.Clone(); set => m_normals = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Color[] colors { get => (Color[])m_colors.Clone(); set => m_colors = (Color[])(value ?? new Color[0]).Clone(); }
        public Vector2[] uv { get => GetUV(0); set => SetUV(0, value); }
        public Vector2[] uv2 { get => GetUV(1); set => SetUV(1, value); }
        /// <summary>
        /// Only channels 0 and 1 exist here, so any other channel index throws, while Unity accepts
        /// UV channels 0 to 7.
        /// </summary>
        Vector2[] GetUV(int ch) => (Vector2[])uvs[ch].Clone();
        void SetUV(int ch, Vector2[] v) => uvs[ch] = (Vector2[])(v ?? new Vector2[0]).Clone();

        public int[] triangles { get => subs.SelectMany(s => s).ToArray(); set { subs = new List<int[]> { (int[])(value ?? new int[0]).Clone() }; RecalculateBounds(); } }
        public int[] GetTriangles(int submesh) => (int[])subs[submesh].Clone();
        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds = true, int baseVertex = 0)
        {
            if (submesh >= subs.Count) subMeshCount = submesh + 1;
            subs[submesh] = triangles.Select(i => i + baseVertex).ToArray();
            if (calculateBounds) RecalculateBounds();
        }
        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds = true, int baseVertex = 0) => SetTriangles(triangles.ToArray(), submesh, calculateBounds, baseVertex);
        public void GetTriangles(List<int> triangles, int submesh) { triangles.Clear(); triangles.AddRange(subs[submesh]); }

        public void SetVertices(List<Vector3> inVertices) { m_vertices = inVertices.ToArray(); }
        public void SetVertices(Vector3[] inVertices) => vertices = inVertices;
        public void GetVertices(List<Vector3> vertices) { vertices.Clear(); vertices.AddRange(m_vertices); }
        public void SetNormals(List<Vector3> inNormals) { m_normals = inNormals.ToArray(); }
        public void GetNormals(List<Vector3> normals) { normals.Clear(); normals.AddRange(m_normals); }
        public void SetColors(List<Color> inColors) { m_colors = inColors.ToArray(); }
        public void GetColors(List<Color> colors) { colors.Clear(); colors.AddRange(m_colors); }
        public void SetUVs(int channel, List<Vector2> uvs) => this.uvs[channel] = uvs.ToArray();
        public void SetUVs(int channel, Vector2[] uvs) => SetUV(channel, uvs);
        public void GetUVs(int channel, List<Vector2> uvs) { uvs.Clear(); uvs.AddRange(this.uvs[channel]); }

        public void Clear() => Clear(true);
        /// <summary>
        /// keepVertexLayout is ignored in this stub, while Unity uses it to decide whether the
        /// vertex attribute layout survives the clear.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_vertices = new Vector3[0]; m_normals = new Vector3[0]; m_colors = new Color[0];
            for (int i = 0; i < uvs.Count; i++) uvs[i] = new Vector2[0];
            subs = new List<int[]> { new int[0] };
            bounds = default;
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (var v in m_vertices) b.Encapsulate(v);
            bounds = b;
        }

        // Smooth normals: each vertex gets the normalized sum of the area-weighted normals of its triangles.
        public void RecalculateNormals()
        {
            var n = new Vector3[m_vertices.Length];
            foreach (var s in subs)
                for (int i = 0; i + 2 < s.Length; i += 3)
                {
                    var f = Vector3.Cross(m_vertices[s[i + 1]] - m_vertices[s[i]], m_vertices[s[i + 2]] - m_vertices[s[i]]);
                    n[s[i]] += f; n[s[i + 1]] += f; n[s[i + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_normals = n;
        }
        public void MarkDynamic() { }

        public int GetBlendShapeIndex(string blendShapeName) => shapeNames.IndexOf(blendShapeName);
        // Stand-in only: Unity's blend shapes carry vertex deltas; here only their names are kept.
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents) { if (!shapeNames.Contains(shapeName)) shapeNames.Add(shapeName); }

        internal void CopyFrom(Mesh m)
        {
            m_vertices = m.vertices; m_normals = m.normals; m_colors = m.colors;
            uvs = m.uvs.Select(u => (Vector2[])u.Clone()).ToList();
            subs = m.subs.Select(u => (int[])u.Clone()).ToList();
            shapeNames = m.shapeNames.ToList();
            bounds = m.bounds;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh shared; bool owned;
        public Mesh sharedMesh { get => shared; set { shared = value; owned = false; } }
        // Like Unity: the first read gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (!owned || shared == null)
                {
                    var m = new Mesh { name = shared != null ? shared.name + " Instance" : "" };
                    if (shared != null) m.CopyFrom(shared);
                    shared = m; owned = true;
                }
                return shared;
            }
            set { shared = value; owned = true; }
        }
    }
}

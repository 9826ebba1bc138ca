// Stand-in for UnityEngine: Mesh (vertex data stored, normals and bounds computed), MeshFilter, CombineInstance.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0], m_normals = new Vector3[0];
        Vector4[] m_tangents = new Vector4[0];
        Color[] m_colors = new Color[0];
        List<Vector2[]> uvs = new List<Vector2[]> { new Vector2[0], new Vector2[0], new Vector2[0], new Vector2[0] };
        List<int[]> subs = new List<int[]> { new int[0] };
        List<string> shapeNames = new List<string>();

        public Mesh() { }
        public Bounds bounds { get; set; }
        public IndexFormat indexFormat { get; set; }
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
        public Vector4[] tangents { get => (Vector4[])m_tangents.Clone(); set => m_tangents = (Vector4[])(value ?? new Vector4[0]).Clone(); }
        public Color[] colors { get => (Color[])m_colors.Clone(); set => m_colors = (Color[])(value ?? new Color[0]).Clone(); }
        public Color32[] colors32 { get => Array.ConvertAll(m_colors, c => (Color32)c); set => m_colors = Array.ConvertAll(value ?? new Color32[0], c => (Color)c); }
        public Vector2[] uv { get => GetUV(0); set => SetUV(0, value); }
        public Vector2[] uv2 { get => GetUV(1); set => SetUV(1, value); }
        public Vector2[] uv3 { get => GetUV(2); set => SetUV(2, value); }
        public Vector2[] uv4 { get => GetUV(3); set => SetUV(3, value); }
        Vector2[] GetUV(int ch) => (Vector2[])uvs[ch].Clone();
        void SetUV(int ch, Vector2[] v) => uvs[ch] = (Vector2[])(v ?? new Vector2[0]).Clone();

        public int[] triangles { get => subs.SelectMany(s => s).ToArray(); set { subs = new List<int[]> { (int[])(value ?? new int[0]).Clone() }; RecalculateBounds(); } }
        public int[] GetTriangles(int submesh) => (int[])subs[submesh].Clone();
        public int[] GetIndices(int submesh) => GetTriangles(submesh);
        public MeshTopology GetTopology(int submesh) => MeshTopology.Triangles;
        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds = true, int baseVertex = 0)
        {
            if (submesh >= subs.Count) subMeshCount = submesh + 1;
            subs[submesh] = triangles.Select(i => i + baseVertex).ToArray();
            if (calculateBounds) RecalculateBounds();
        }
        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds = true, int baseVertex = 0) => SetTriangles(triangles.ToArray(), submesh, calculateBounds, baseVertex);
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds = true, int baseVertex = 0) => SetTriangles(indices, submesh, calculateBounds, baseVertex);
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
        public void SetTangents(List<Vector4> inTangents) { m_tangents = inTangents.ToArray(); }

        public void Clear() => Clear(true);
        public void Clear(bool keepVertexLayout)
        {
            m_vertices = new Vector3[0]; m_normals = new Vector3[0]; m_tangents = new Vector4[0]; m_colors = new Color[0];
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
        public void RecalculateTangents() { m_tangents = new Vector4[m_vertices.Length]; }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
        public void Optimize() { }

        public string GetBlendShapeName(int shapeIndex) => shapeNames[shapeIndex];
        public int GetBlendShapeIndex(string blendShapeName) => shapeNames.IndexOf(blendShapeName);
        // Stand-in only: Unity's blend shapes carry vertex deltas; here only their names are kept.
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents) { if (!shapeNames.Contains(shapeName)) shapeNames.Add(shapeName); }
        public void ClearBlendShapes() => shapeNames.Clear();

        internal void CopyFrom(Mesh m)
        {
            m_vertices = m.vertices; m_normals = m.normals; m_tangents = m.tangents; m_colors = m.colors;
            uvs = m.uvs.Select(u => (Vector2[])u.Clone()).ToList();
            subs = m.subs.Select(u => (int[])u.Clone()).ToList();
            shapeNames = m.shapeNames.ToList();
            bounds = m.bounds; indexFormat = m.indexFormat;
        }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var verts = new List<Vector3>(); var norms = new List<Vector3>(); var uv0 = new List<Vector2>(); var cols = new List<Color>();
            var newSubs = new List<int[]>(); var merged = new List<int>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                int baseV = verts.Count; var m = useMatrices ? ci.transform : Matrix4x4.identity;
                verts.AddRange(ci.mesh.m_vertices.Select(v => m.MultiplyPoint3x4(v)));
                norms.AddRange(ci.mesh.m_normals.Select(v => m.MultiplyVector(v).normalized));
                uv0.AddRange(ci.mesh.uvs[0]); cols.AddRange(ci.mesh.m_colors);
                var tris = ci.mesh.subs[Math.Min(ci.subMeshIndex, ci.mesh.subs.Count - 1)].Select(i => i + baseV);
                if (mergeSubMeshes) merged.AddRange(tris); else newSubs.Add(tris.ToArray());
            }
            Clear();
            m_vertices = verts.ToArray();
            if (norms.Count == verts.Count) m_normals = norms.ToArray();
            if (uv0.Count == verts.Count) uvs[0] = uv0.ToArray();
            if (cols.Count == verts.Count) m_colors = cols.ToArray();
            subs = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : (newSubs.Count > 0 ? newSubs : new List<int[]> { new int[0] });
            RecalculateBounds();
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

namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt16, UInt32 }
}

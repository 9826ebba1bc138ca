// Stand-in for UnityEngine: Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider, TerrainCollider (world bounds from shape and transform), PhysicMaterial.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum MeshColliderCookingOptions { None = 0, CookForFasterSimulation = 2, EnableMeshCleaning = 4, WeldColocatedVertices = 8, UseFastMidphase = 16 }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
        public float bounciness { get; set; }
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> All = new List<Collider>();
        public Collider() { All.Add(this); Physics.Touch(); }

        bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get; set; }
        PhysicMaterial m_Material; bool m_OwnMaterial;
        public PhysicMaterial sharedMaterial { get => m_Material; set { m_Material = value; m_OwnMaterial = false; } }
        // Reading material gives this collider its own copy of the shared one, as Unity does.
        public PhysicMaterial material
        {
            get
            {
                var s = m_Material;
                if (s != null && !m_OwnMaterial)
                {
                    m_Material = new PhysicMaterial(s.name + " (Instance)") { dynamicFriction = s.dynamicFriction, staticFriction = s.staticFriction, bounciness = s.bounciness };
                    m_OwnMaterial = true;
                }
                return m_Material;
            }
            set { m_Material = value; m_OwnMaterial = value != null; }
        }
        public Rigidbody attachedRigidbody => go?.GetComponentInParent<Rigidbody>();
        internal bool Live => !destroyed && m_Enabled && go != null && go.activeInHierarchy;

        public Bounds bounds => go == null ? default : WorldBounds();
        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);

        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
        /// <summary>
        /// The default uses the world-aligned bounds, so for a rotated box or a capsule the point
        /// can lie off the real surface, unlike Unity, which uses the exact shape.
        /// </summary>
        public virtual Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!Live || !Cast(ray.origin, ray.direction, maxDistance, Vector3.zero, 0f, out hitInfo) || hitInfo.distance < 0) { hitInfo = default; return false; }
            return true;
        }

        // Sweeps a shape (box half-extents ext, grown by radius r) from o along unit d; distance < 0 means the shape starts inside.
        internal virtual bool Cast(Vector3 o, Vector3 d, float max, Vector3 ext, float r, out RaycastHit hit)
        {
            hit = default;
            var b = bounds; b.extents += ext + new Vector3(r, r, r);
            if (!RayBox(o, d, b.min, b.max, max, out float t, out Vector3 n)) return false;
            hit = MakeHit(this, o, d, t, n, r > 0 || ext != Vector3.zero);
            return true;
        }

        internal static RaycastHit MakeHit(Collider c, Vector3 o, Vector3 d, float t, Vector3 n, bool swept)
        {
            var p = o + d * Math.Max(t, 0f);
            return new RaycastHit { m_Collider = c, distance = t, normal = n, point = swept ? c.ClosestPoint(p) : p, triangleIndex = -1 };
        }

        // Slab test; t is the entry distance (negative when o is inside), n the normal of the entry face.
        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, float maxDist, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = 0f; int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i], s = -1f;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
            }
            if (axis < 0 || tmax < tmin || tmax < 0f || tmin > maxDist) return false;
            t = tmin; n[axis] = sign;
            if (t < 0f) n = -d;
            return true;
        }

        // World AABB of a local box.
        internal Bounds BoxToWorld(Vector3 center, Vector3 size)
        {
            var m = transform.localToWorldMatrix; var e = size * 0.5f;
            var we = new Vector3(Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z,
                                 Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z,
                                 Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z);
            return new Bounds(m.MultiplyPoint3x4(center), we * 2f);
        }

        internal static float MaxAbs(float a, float b) => Math.Max(Math.Abs(a), Math.Abs(b));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds WorldBounds() => BoxToWorld(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * MaxAbs(MaxAbs(s.x, s.y), s.z); } }
        internal override Bounds WorldBounds() { float r = WorldRadius; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f); }
        public override Vector3 ClosestPoint(Vector3 p)
        {
            var c = transform.TransformPoint(center); var v = p - c; float r = WorldRadius;
            return v.sqrMagnitude <= r * r ? p : c + v.normalized * r;
        }
        internal override bool Cast(Vector3 o, Vector3 d, float max, Vector3 ext, float r, out RaycastHit hit)
        {
            if (ext != Vector3.zero) return base.Cast(o, d, max, ext, r, out hit);
            hit = default;
            var c = transform.TransformPoint(center); float R = WorldRadius + r;
            var oc = o - c; float b = Vector3.Dot(oc, d), q = oc.sqrMagnitude - R * R, disc = b * b - q;
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (q <= 0f) t = -1f;
            else if (t < 0f || t > max) return false;
            hit = MakeHit(this, o, d, t, t < 0 ? -d : (o + d * t - c).normalized, r > 0);
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Bounds WorldBounds() => CapsuleBounds(this, center, radius, height, direction, false);

        internal static Bounds CapsuleBounds(Collider c, Vector3 center, float radius, float height, int dir, bool upright)
        {
            var s = c.transform.lossyScale;
            float r = radius * (dir == 0 ? MaxAbs(s.y, s.z) : dir == 1 ? MaxAbs(s.x, s.z) : MaxAbs(s.x, s.y));
            var axis = Vector3.zero; axis[dir] = 1f;
            float half = Math.Max(0f, height * Math.Abs(s[dir]) * 0.5f - r);
            var a = upright ? axis : c.transform.rotation * axis;
            var e = new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z)) * half + new Vector3(r, r, r);
            return new Bounds(c.transform.TransformPoint(center), e * 2f);
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// convex is never read, so a convex collider is still hit on its own triangles, while
        /// Unity tests the mesh's convex hull.
        /// </summary>
        public bool convex { get; set; }
        public MeshColliderCookingOptions cookingOptions { get; set; } = MeshColliderCookingOptions.CookForFasterSimulation | MeshColliderCookingOptions.EnableMeshCleaning | MeshColliderCookingOptions.WeldColocatedVertices | MeshColliderCookingOptions.UseFastMidphase;
        internal override Bounds WorldBounds() => sharedMesh == null ? base.WorldBounds() : BoxToWorld(sharedMesh.bounds.center, sharedMesh.bounds.size);

        // Rays test the mesh's triangles (giving triangleIndex and barycentricCoordinate); sweeps use the bounds.
        internal override bool Cast(Vector3 o, Vector3 d, float max, Vector3 ext, float r, out RaycastHit hit)
        {
            hit = default;
            var mesh = sharedMesh;
            if (mesh == null || r > 0 || ext != Vector3.zero) return base.Cast(o, d, max, ext, r, out hit);
            var tris = mesh.triangles; var verts = mesh.vertices;
            if (tris == null || verts == null || tris.Length < 3) return base.Cast(o, d, max, ext, r, out hit);
            var m = transform.localToWorldMatrix; float best = max; int bi = -1; float bu = 0, bv = 0; Vector3 bn = default;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = m.MultiplyPoint3x4(verts[tris[i]]), b = m.MultiplyPoint3x4(verts[tris[i + 1]]), c = m.MultiplyPoint3x4(verts[tris[i + 2]]);
                Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(d, e2); float det = Vector3.Dot(e1, p);
                if (det < 1e-9f) continue; // back faces are not hit, as in Unity
                var s = o - a; float u = Vector3.Dot(s, p) / det; if (u < 0 || u > 1) continue;
                var q = Vector3.Cross(s, e1); float v = Vector3.Dot(d, q) / det; if (v < 0 || u + v > 1) continue;
                float t = Vector3.Dot(e2, q) / det;
                if (t >= 0 && t <= best) { best = t; bi = i / 3; bu = u; bv = v; bn = Vector3.Cross(e1, e2).normalized; }
            }
            if (bi < 0) return false;
            hit = MakeHit(this, o, d, best, bn, false);
            hit.triangleIndex = bi; hit.barycentricCoordinate = new Vector3(1 - bu - bv, bu, bv);
            var uv = mesh.uv;
            if (uv != null && uv.Length == verts.Length)
                hit.textureCoord = uv[tris[bi * 3]] * (1 - bu - bv) + uv[tris[bi * 3 + 1]] * bu + uv[tris[bi * 3 + 2]] * bv;
            return true;
        }
    }

    public class TerrainCollider : Collider
    {
        public TerrainData terrainData { get; set; }
        internal override Bounds WorldBounds()
        {
            var size = terrainData != null ? terrainData.size : Vector3.zero;
            return new Bounds(transform.position + size * 0.5f, size);
        }

        float Height(Vector3 p)
        {
            var o = transform.position; var s = terrainData.size;
            return o.y + terrainData.GetInterpolatedHeight(s.x > 0 ? (p.x - o.x) / s.x : 0f, s.z > 0 ? (p.z - o.z) / s.z : 0f);
        }

        // Marches the ray over the heightfield (from above only, as terrain is one-sided), then refines by bisection.
        internal override bool Cast(Vector3 o, Vector3 d, float max, Vector3 ext, float r, out RaycastHit hit)
        {
            hit = default;
            var td = terrainData; if (td == null) return false;
            var b = bounds; float lift = r + ext.y; b.extents += ext + new Vector3(r, r, r);
            if (!RayBox(o, d, b.min, b.max, max, out float t0, out _)) return false;
            float t = Math.Max(0f, t0), end = Math.Min(max, t + b.size.magnitude), step = Math.Max(0.01f, td.size.x / (td.heightmapResolution - 1) * 0.5f);
            float Gap(float u) { var p = o + d * u; return p.y - lift - Height(p); }
            if (Gap(t) < 0f) return false;
            for (int i = 0; i < 8192 && t < end; i++)
            {
                float n = Math.Min(t + step, end);
                if (Gap(n) <= 0f)
                {
                    float lo = t, hi = n;
                    for (int k = 0; k < 20; k++) { float m = (lo + hi) * 0.5f; if (Gap(m) > 0f) lo = m; else hi = m; }
                    var p = o + d * hi; const float e = 0.1f;
                    var nrm = new Vector3(Height(p - Vector3.right * e) - Height(p + Vector3.right * e), 2f * e, Height(p - Vector3.forward * e) - Height(p + Vector3.forward * e)).normalized;
                    var s = td.size; var rel = p - transform.position;
                    hit = new RaycastHit { m_Collider = this, distance = hi, point = p - Vector3.up * lift, normal = nrm, triangleIndex = -1,
                        textureCoord = new Vector2(s.x > 0 ? rel.x / s.x : 0f, s.z > 0 ? rel.z / s.z : 0f) };
                    return true;
                }
                t = n;
            }
            return false;
        }
    }
}

// Stand-in for UnityEngine: Renderer, MeshRenderer, SkinnedMeshRenderer, LineRenderer, TrailRenderer, ParticleSystemRenderer (state stored, bounds computed).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum ParticleSystemRenderMode { Billboard, Stretch, HorizontalBillboard, VerticalBillboard, Mesh, None }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        bool[] own = new bool[0];
        internal PropStore block;

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { if (mats.Length == 0) { mats = new Material[1]; own = new bool[1]; } mats[0] = value; own[0] = false; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])mats.Clone();
            set { mats = (Material[])(value ?? new Material[0]).Clone(); own = new bool[mats.Length]; }
        }
        // Like Unity: reading material(s) gives this renderer its own copy of each shared material, once.
        public Material material
        {
            get => mats.Length > 0 ? Own(0) : null;
            set { sharedMaterial = value; own[0] = true; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
            set { sharedMaterials = value; for (int i = 0; i < own.Length; i++) own[i] = true; }
        }
        Material Own(int i)
        {
            if (!own[i] && mats[i] != null) { var src = mats[i]; mats[i] = new Material(src) { name = src.name + " (Instance)" }; }
            own[i] = true;
            return mats[i];
        }
        public void GetSharedMaterials(List<Material> m) { m.Clear(); m.AddRange(mats); }
        public void GetMaterials(List<Material> m) { m.Clear(); m.AddRange(materials); }

        public bool HasPropertyBlock() => block != null && block.ids.Count > 0;
        public void SetPropertyBlock(MaterialPropertyBlock properties) { if (properties == null) block = null; else (block ??= new PropStore()).CopyFrom(properties.props); }
        /// <summary>
        /// materialIndex is ignored, so one block is stored for the whole renderer. Unity keeps a
        /// separate property block for each material index.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex) => SetPropertyBlock(properties);
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.Clear(); if (block != null) dest.props.CopyFrom(block); }
        /// <summary>
        /// materialIndex is ignored here too, so this always copies out the renderer's single
        /// block.
        /// </summary>
        public void GetPropertyBlock(MaterialPropertyBlock dest, int materialIndex) => GetPropertyBlock(dest);

        // The local box of what is drawn, if any; bounds is its world-space box.
        internal virtual Bounds? LocalBox => null;
        internal virtual Transform BoxSpace => transform;
        public Bounds localBounds => LocalBox ?? default;
        public Bounds bounds
        {
            get
            {
                var lb = LocalBox;
                if (lb == null) return new Bounds(transform.position, Vector3.zero);
                return Transformed(lb.Value, BoxSpace.localToWorldMatrix);
            }
        }
        internal static Bounds Transformed(Bounds b, Matrix4x4 m)
        {
            var c = m.MultiplyPoint3x4(b.center); var e = b.extents;
            var r = new Bounds(c, Vector3.zero);
            for (int i = 0; i < 8; i++) r.Encapsulate(m.MultiplyPoint3x4(b.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return r;
        }
        // Seen when enabled, active, and its bounds' center lies inside an enabled camera's view.
        public bool isVisible => enabled && gameObject.activeInHierarchy && Camera.allCameras.Any(c => (c.cullingMask & (1 << gameObject.layer)) != 0 && c.Sees(bounds.center));
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds? LocalBox => GetComponent<MeshFilter>()?.sharedMesh?.bounds;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public bool updateWhenOffscreen;
        Bounds? customBounds;
        List<float> weights = new List<float>();

        public new Bounds localBounds { get => customBounds ?? sharedMesh?.bounds ?? default; set => customBounds = value; }
        internal override Bounds? LocalBox => customBounds ?? sharedMesh?.bounds;
        internal override Transform BoxSpace => rootBone != null ? rootBone : transform;

        public float GetBlendShapeWeight(int index) => index >= 0 && index < weights.Count ? weights[index] : 0f;
        public void SetBlendShapeWeight(int index, float value)
        {
            if (index < 0 || (sharedMesh != null && index >= sharedMesh.blendShapeCount)) return;
            while (weights.Count <= index) weights.Add(0f);
            weights[index] = value;
        }
        // The mesh as posed now: the stand-in does no skinning, so this is the shared mesh's data.
        public void BakeMesh(Mesh mesh) => BakeMesh(mesh, false);
        public void BakeMesh(Mesh mesh, bool useScale) { if (sharedMesh != null) mesh.CopyFrom(sharedMesh); else mesh.Clear(); }
    }

    public class LineRenderer : Renderer
    {
        internal List<Vector3> points = new List<Vector3>();
        internal Gradient gradient;
        AnimationCurve m_widthCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
        public bool useWorldSpace = true, loop;
        public float widthMultiplier = 1f;
        public int numCapVertices, numCornerVertices;

        public int positionCount
        {
            get => points.Count;
            set { value = Math.Max(0, value); while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); }
        }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Count) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            points[index] = position;
        }
        public Vector3 GetPosition(int index) => index >= 0 && index < points.Count ? points[index] : Vector3.zero;
        public void SetPositions(Vector3[] positions) { for (int i = 0; i < Math.Min(positions.Length, points.Count); i++) points[i] = positions[i]; }
        public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, points.Count); points.CopyTo(0, positions, 0, n); return n; }

        public AnimationCurve widthCurve { get => m_widthCurve; set => m_widthCurve = value ?? AnimationCurve.Linear(0f, 1f, 1f, 1f); }
        public float startWidth { get => m_widthCurve.length > 0 ? m_widthCurve.Evaluate(0f) : 0f; set => m_widthCurve = AnimationCurve.Linear(0f, value, 1f, endWidth); }
        public float endWidth { get => m_widthCurve.length > 0 ? m_widthCurve.Evaluate(1f) : 0f; set => m_widthCurve = AnimationCurve.Linear(0f, startWidth, 1f, value); }
        public Color startColor { get => colorGradient.Evaluate(0f); set => colorGradient = Two(value, endColor); }
        public Color endColor { get => colorGradient.Evaluate(1f); set => colorGradient = Two(startColor, value); }
        public Gradient colorGradient
        {
            get { if (gradient == null) gradient = Two(Color.white, Color.white); var g = new Gradient(); g.SetKeys(gradient.colorKeys, gradient.alphaKeys); g.mode = gradient.mode; return g; }
            set { gradient = new Gradient(); if (value != null) { gradient.SetKeys(value.colorKeys, value.alphaKeys); gradient.mode = value.mode; } }
        }
        static Gradient Two(Color a, Color b)
        {
            var g = new Gradient();
            g.SetKeys(new[] { new GradientColorKey(a, 0f), new GradientColorKey(b, 1f) }, new[] { new GradientAlphaKey(a.a, 0f), new GradientAlphaKey(b.a, 1f) });
            return g;
        }
        internal override Bounds? LocalBox
        {
            get
            {
                if (points.Count == 0 || useWorldSpace) return null;
                var b = new Bounds(points[0], Vector3.zero); foreach (var p in points) b.Encapsulate(p); return b;
            }
        }
        public new Bounds bounds
        {
            get
            {
                if (!useWorldSpace || points.Count == 0) return base.bounds;
                var b = new Bounds(points[0], Vector3.zero); foreach (var p in points) b.Encapsulate(p); return b;
            }
        }
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Unlike Unity, nothing records the renderer's movement, and points come only from
        /// AddPosition. time, minVertexDistance and autodestruct are never read, so old points
        /// never expire.
        /// </summary>
        readonly List<Vector3> points = new List<Vector3>();
        public float time = 5f, minVertexDistance = 0.1f, startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public bool emitting = true, autodestruct;
        public int positionCount => points.Count;
        public Vector3 GetPosition(int index) => points[index];
        public void Clear() => points.Clear();
        public void AddPosition(Vector3 position) => points.Add(position);
    }

    /// <summary>
    /// This class has no local box of its own, so bounds is a zero-size box at the transform's
    /// position. In Unity, the bounds cover the live particles.
    /// </summary>
    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode;
        public Mesh mesh;
        public float minParticleSize, maxParticleSize = 0.5f;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

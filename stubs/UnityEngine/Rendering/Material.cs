// Stand-in for UnityEngine: Material, Shader, MaterialPropertyBlock (properties stored by id and read back).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    [Flags] public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4, AnyEmissive = 3 }

    // Property values by shader property id. Lists, so that cloning an object copies them.
    internal sealed class PropStore
    {
        internal List<int> ids = new List<int>();
        internal List<object> vals = new List<object>();
        internal bool Has(int id) => ids.Contains(id);
        internal void Set(int id, object v) { int i = ids.IndexOf(id); if (i < 0) { ids.Add(id); vals.Add(v); } else vals[i] = v; }
        internal T Get<T>(int id, T def = default) { int i = ids.IndexOf(id); return i >= 0 && vals[i] is T t ? t : def; }
        internal float GetFloat(int id) { int i = ids.IndexOf(id); return i < 0 ? 0f : vals[i] is float f ? f : vals[i] is int n ? n : 0f; }
        internal void Clear() { ids.Clear(); vals.Clear(); }
        internal void CopyFrom(PropStore o) { ids = o.ids.ToList(); vals = o.vals.ToList(); }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> idTable = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly PropStore globals = new PropStore();
        static readonly HashSet<string> globalKeywords = new HashSet<string>();
        static Shader() => EngineLoop.AddReset(() => { found.Clear(); globals.Clear(); globalKeywords.Clear(); });

        internal readonly HashSet<int> known = new HashSet<int>();
        // Stand-in only: shaders come from the project's assets; Find makes one per name.
        public Shader(string name) { this.name = name; }
        public Shader() { }

        public int renderQueue { get; set; } = 2000;
        /// <summary>
        /// Always true in this stub, while Unity reports false for a shader the current hardware
        /// cannot run.
        /// </summary>
        public bool isSupported => true;

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            // A shader is made for any name not seen before, so Find never returns null for a
            // non-empty name, while Unity returns null when no shader of that name exists.
            if (!found.TryGetValue(name, out var s) || s == null) found[name] = s = new Shader(name);
            return s;
        }
        public static int PropertyToID(string name)
        {
            lock (idTable) { if (!idTable.TryGetValue(name ?? "", out int id)) idTable[name ?? ""] = id = idTable.Count + 1; return id; }
        }
        internal static string IDToName(int id) { lock (idTable) return idTable.FirstOrDefault(p => p.Value == id).Key; }

        public static void SetGlobalFloat(string name, float value) => globals.Set(PropertyToID(name), value);
        public static void SetGlobalFloat(int id, float value) => globals.Set(id, value);
        public static void SetGlobalInt(string name, int value) => globals.Set(PropertyToID(name), (float)value);
        public static void SetGlobalInt(int id, int value) => globals.Set(id, (float)value);
        public static void SetGlobalColor(string name, Color value) => globals.Set(PropertyToID(name), value);
        public static void SetGlobalColor(int id, Color value) => globals.Set(id, value);
        public static void SetGlobalVector(string name, Vector4 value) => globals.Set(PropertyToID(name), value);
        public static void SetGlobalVector(int id, Vector4 value) => globals.Set(id, value);
        public static void SetGlobalMatrix(string name, Matrix4x4 value) => globals.Set(PropertyToID(name), value);
        public static void SetGlobalMatrix(int id, Matrix4x4 value) => globals.Set(id, value);
        public static void SetGlobalTexture(string name, Texture value) => globals.Set(PropertyToID(name), value);
        public static void SetGlobalTexture(int id, Texture value) => globals.Set(id, value);
        public static float GetGlobalFloat(string name) => globals.GetFloat(PropertyToID(name));
        public static float GetGlobalFloat(int id) => globals.GetFloat(id);
        public static int GetGlobalInt(string name) => (int)GetGlobalFloat(name);
        public static int GetGlobalInt(int id) => (int)GetGlobalFloat(id);
        public static Color GetGlobalColor(string name) => GetGlobalColor(PropertyToID(name));
        public static Color GetGlobalColor(int id) => globals.Get<object>(id) is Vector4 v ? v : globals.Get<Color>(id);
        public static Vector4 GetGlobalVector(string name) => GetGlobalVector(PropertyToID(name));
        public static Vector4 GetGlobalVector(int id) => globals.Get<object>(id) is Color c ? c : globals.Get<Vector4>(id);
        public static Matrix4x4 GetGlobalMatrix(string name) => globals.Get<Matrix4x4>(PropertyToID(name));
        public static Matrix4x4 GetGlobalMatrix(int id) => globals.Get<Matrix4x4>(id);
        public static Texture GetGlobalTexture(string name) => globals.Get<Texture>(PropertyToID(name));
        public static Texture GetGlobalTexture(int id) => globals.Get<Texture>(id);
        public static void EnableKeyword(string keyword) => globalKeywords.Add(keyword);
        public static void DisableKeyword(string keyword) => globalKeywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => globalKeywords.Contains(keyword);
    }

    public class Material : Object
    {
        internal PropStore props = new PropStore();
        List<string> keywords = new List<string>();
        List<string> tagNames = new List<string>(), tagValues = new List<string>();
        int queue = -1;
        Shader m_shader;

        public Material(Shader shader) { m_shader = shader; }
        public Material(Material source) { CopyAll(source); name = source.name; }

        void CopyAll(Material m) { m_shader = m.m_shader; queue = m.queue; CopyPropertiesFromMaterial(m); tagNames = m.tagNames.ToList(); tagValues = m.tagValues.ToList(); enableInstancing = m.enableInstancing; globalIlluminationFlags = m.globalIlluminationFlags; }

        public Shader shader { get => m_shader; set { m_shader = value; } }
        public int renderQueue { get => queue >= 0 ? queue : m_shader != null ? m_shader.renderQueue : 2000; set => queue = value; }
        public bool enableInstancing { get; set; }
        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; } = MaterialGlobalIlluminationFlags.EmissiveIsBlack;

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        void Put(int id, object v) { props.Set(id, v); m_shader?.known.Add(id); }
        public bool HasProperty(string name) => HasProperty(Shader.PropertyToID(name));
        /// <summary>
        /// A fresh Material built from Shader.Find("X") answers false for "_Color" until some
        /// material with that shader sets it. Unity instead answers from the properties the shader
        /// declares.
        /// </summary>
        public bool HasProperty(int id) => props.Has(id) || (m_shader != null && m_shader.known.Contains(id));

        public void SetFloat(string name, float value) => Put(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) => Put(id, value);
        public void SetInt(string name, int value) => Put(Shader.PropertyToID(name), (float)value);
        public void SetInt(int id, int value) => Put(id, (float)value);
        public void SetColor(string name, Color value) => Put(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) => Put(id, value);
        public void SetVector(string name, Vector4 value) => Put(Shader.PropertyToID(name), value);
        public void SetVector(int id, Vector4 value) => Put(id, value);
        public void SetMatrix(string name, Matrix4x4 value) => Put(Shader.PropertyToID(name), value);
        public void SetMatrix(int id, Matrix4x4 value) => Put(id, value);
        public void SetTexture(string name, Texture value) => Put(Shader.PropertyToID(name), value);
        public void SetTexture(int id, Texture value) => Put(id, value);

        public float GetFloat(string name) => props.GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int id) => props.GetFloat(id);
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int id) => (int)GetFloat(id);
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int id) => props.Get<object>(id) is Vector4 v ? v : props.Get<Color>(id);
        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
        public Vector4 GetVector(int id) => props.Get<object>(id) is Color c ? c : props.Get<Vector4>(id);
        public Matrix4x4 GetMatrix(string name) => props.Get<Matrix4x4>(Shader.PropertyToID(name));
        public Matrix4x4 GetMatrix(int id) => props.Get<Matrix4x4>(id);
        public Texture GetTexture(string name) => props.Get<Texture>(Shader.PropertyToID(name));
        public Texture GetTexture(int id) => props.Get<Texture>(id);

        // Texture offset and scale are kept as "<name>_ST" = (scale.x, scale.y, offset.x, offset.y), as shaders see them.
        Vector4 ST(string name) { int id = Shader.PropertyToID(name + "_ST"); return props.Has(id) ? props.Get<Vector4>(id) : new Vector4(1f, 1f, 0f, 0f); }
        public Vector2 GetTextureOffset(string name) { var v = ST(name); return new Vector2(v.z, v.w); }
        public Vector2 GetTextureScale(string name) { var v = ST(name); return new Vector2(v.x, v.y); }
        public void SetTextureOffset(string name, Vector2 value) { var v = ST(name); Put(Shader.PropertyToID(name + "_ST"), new Vector4(v.x, v.y, value.x, value.y)); }
        public void SetTextureScale(string name, Vector2 value) { var v = ST(name); Put(Shader.PropertyToID(name + "_ST"), new Vector4(value.x, value.y, v.z, v.w)); }
        public void SetTextureOffset(int id, Vector2 value) => SetTextureOffset(Shader.IDToName(id), value);
        public void SetTextureScale(int id, Vector2 value) => SetTextureScale(Shader.IDToName(id), value);

        public string[] shaderKeywords { get => keywords.ToArray(); set => keywords = (value ?? new string[0]).Distinct().ToList(); }
        public void EnableKeyword(string keyword) { if (!keywords.Contains(keyword)) keywords.Add(keyword); }
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        public void SetOverrideTag(string tag, string val)
        {
            int i = tagNames.IndexOf(tag);
            if (string.IsNullOrEmpty(val)) { if (i >= 0) { tagNames.RemoveAt(i); tagValues.RemoveAt(i); } return; }
            if (i < 0) { tagNames.Add(tag); tagValues.Add(val); } else tagValues[i] = val;
        }
        /// <summary>
        /// Only tags set with SetOverrideTag are found, and searchFallbacks is ignored, while Unity
        /// also reads the tags of the shader's subshaders and, when asked, its fallbacks.
        /// </summary>
        public string GetTag(string tag, bool searchFallbacks, string defaultValue = "") { int i = tagNames.IndexOf(tag); return i >= 0 ? tagValues[i] : defaultValue; }
        public string GetTag(string tag, bool searchFallbacks) => GetTag(tag, searchFallbacks, "");

        public void CopyPropertiesFromMaterial(Material mat) { props.CopyFrom(mat.props); keywords = mat.keywords.ToList(); }

        // Blends the float, color and vector properties both materials have.
        public void Lerp(Material start, Material end, float t)
        {
            for (int i = 0; i < start.props.ids.Count; i++)
            {
                int id = start.props.ids[i]; object a = start.props.vals[i], b = end.props.Get<object>(id);
                if (a is float fa && b is float fb) Put(id, Mathf.Lerp(fa, fb, t));
                else if (a is Color ca && b is Color cb) Put(id, Color.Lerp(ca, cb, t));
                else if (a is Vector4 va && b is Vector4 vb) Put(id, Vector4.Lerp(va, vb, t));
            }
        }
    }

    public sealed class MaterialPropertyBlock
    {
        internal PropStore props = new PropStore();
        public bool isEmpty => props.ids.Count == 0;
        public void Clear() => props.Clear();
        public bool HasProperty(string name) => props.Has(Shader.PropertyToID(name));
        public bool HasProperty(int id) => props.Has(id);

        public void SetFloat(string name, float value) => props.Set(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) => props.Set(id, value);
        public void SetInt(string name, int value) => props.Set(Shader.PropertyToID(name), (float)value);
        public void SetInt(int id, int value) => props.Set(id, (float)value);
        public void SetColor(string name, Color value) => props.Set(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) => props.Set(id, value);
        public void SetVector(string name, Vector4 value) => props.Set(Shader.PropertyToID(name), value);
        public void SetVector(int id, Vector4 value) => props.Set(id, value);
        public void SetMatrix(string name, Matrix4x4 value) => props.Set(Shader.PropertyToID(name), value);
        public void SetMatrix(int id, Matrix4x4 value) => props.Set(id, value);
        public void SetTexture(string name, Texture value) => props.Set(Shader.PropertyToID(name), value);
        public void SetTexture(int id, Texture value) => props.Set(id, value);

        public float GetFloat(string name) => props.GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int id) => props.GetFloat(id);
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int id) => (int)GetFloat(id);
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int id) => props.Get<object>(id) is Vector4 v ? v : props.Get<Color>(id);
        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
        public Vector4 GetVector(int id) => props.Get<object>(id) is Color c ? c : props.Get<Vector4>(id);
        public Matrix4x4 GetMatrix(string name) => props.Get<Matrix4x4>(Shader.PropertyToID(name));
        public Matrix4x4 GetMatrix(int id) => props.Get<Matrix4x4>(id);
        public Texture GetTexture(string name) => props.Get<Texture>(Shader.PropertyToID(name));
        public Texture GetTexture(int id) => props.Get<Texture>(id);
    }
}

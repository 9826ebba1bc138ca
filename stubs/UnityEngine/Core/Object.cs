// Stand-in for UnityEngine: Object (null semantics, live registry, Destroy, Instantiate, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        internal static readonly Dictionary<int, Object> Live = new Dictionary<int, Object>();
        internal int id;
        internal bool destroyed;
        internal string m_name = "";

        public Object() => Register();
        internal void Register() { id = ++nextId; Live[id] = this; }

        public string name
        {
            get => this is Component c && c.go != null ? c.go.m_name : m_name;
            set { if (this is Component c && c.go != null) c.go.m_name = value ?? ""; else m_name = value ?? ""; }
        }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        // ---- destroy ----
        internal static readonly List<(Object obj, double at)> PendingDestroy = new List<(Object, double)>();

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (Dead(obj)) return;
            PendingDestroy.Add((obj, t > 0 ? Time.timeD + t : -1));
        }
        public static void DestroyImmediate(Object obj) => DestroyNow(obj);
        /// <summary>
        /// The allowDestroyingAssets flag is ignored here, while Unity refuses to destroy an asset
        /// unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyNow(obj);
        public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);

        internal static void ProcessDestroys(bool all = false)
        {
            if (PendingDestroy.Count == 0) return;
            var due = PendingDestroy.Where(p => all || p.at < 0 || p.at <= Time.timeD + 1e-9).ToList();
            PendingDestroy.RemoveAll(p => all || p.at < 0 || p.at <= Time.timeD + 1e-9);
            foreach (var p in due) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Dead(obj)) return;
            switch (obj)
            {
                case GameObject go: go.DestroyTree(); break;
                case Transform t: Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead."); break;
                case Component c: c.DestroyComponent(); break;
                default:
                    if (obj is ScriptableObject) { Messages.Send(obj, "OnDisable"); Messages.Send(obj, "OnDestroy"); }
                    obj.MarkDestroyed(); break;
            }
        }

        internal void MarkDestroyed() { destroyed = true; Live.Remove(id); }

        // ---- DontDestroyOnLoad ----
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.go;
            if (Dead(go)) return;
            go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
        }

        // ---- find ----
        static bool IsFound(Object o, bool includeInactive) => !o.destroyed && (includeInactive || o switch
        {
            GameObject g => g.activeInHierarchy,
            Component c => c.go != null && c.go.activeInHierarchy,
            _ => true
        });
        internal static IEnumerable<Object> Query(Type type, bool includeInactive) =>
            Live.Values.Where(o => type.IsInstanceOfType(o) && IsFound(o, includeInactive)).OrderBy(o => o.id).ToList();

        public static T FindObjectOfType<T>() where T : Object => (T)Query(typeof(T), false).FirstOrDefault();
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)Query(typeof(T), includeInactive).FirstOrDefault();
        public static Object FindObjectOfType(Type type) => Query(type, false).FirstOrDefault();
        public static Object FindObjectOfType(Type type, bool includeInactive) => Query(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Query(typeof(T), false).Cast<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Query(typeof(T), includeInactive).Cast<T>().ToArray();
        /// <summary>
        /// sortMode is ignored in this stub, so results always come in id order from Query. In
        /// Unity, only InstanceID promises a sorted result and None leaves the order unspecified.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => FindObjectsOfType<T>();
        public static Object[] FindObjectsOfType(Type type) => Query(type, false).ToArray();
        public static Object[] FindObjectsOfType(Type type, bool includeInactive) => Query(type, includeInactive).ToArray();

        // ---- instantiate ----
        public static Object Instantiate(Object original) => Clone(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, (position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, false, (position, rotation));
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, (position, rotation));

        static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 p, Quaternion r)? pose)
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.go;
            if (srcGo == null)
            {
                var copy = Cloner.CloneLoose(original);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) { Messages.Send(copy, "Awake"); Messages.Send(copy, "OnEnable"); }
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = Cloner.CloneTree(srcGo, map);
            root.m_name = srcGo.m_name + "(Clone)";
            var st = srcGo.transform; var rt = root.transform;
            if (parent == null)
            {
                root.sceneHandle = SceneManagement.SceneManager.ActiveHandle;
                rt.SetLocal(st.position, st.rotation, st.localScale);
            }
            else
            {
                rt.SetParentRaw(parent);
                if (worldStays) { rt.position = st.position; rt.rotation = st.rotation; }
            }
            if (pose.HasValue) { rt.position = pose.Value.p; rt.rotation = pose.Value.r; }
            Cloner.Remap(map);
            if (root.activeInHierarchy) root.WakeTree();
            return original is GameObject ? root : map[original];
        }
    }

    // Copies serialized state the way the engine does: engine stand-in types copy every field not marked [NonSerialized],
    // game types copy their serialized fields; references into the cloned hierarchy are remapped afterwards.
    internal static class Cloner
    {
        static readonly Assembly Engine = typeof(Object).Assembly;
        static readonly HashSet<Type> CoreTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject), typeof(ScriptableObject) };
        static readonly Dictionary<Type, FieldInfo[]> FieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type t)
        {
            if (FieldCache.TryGetValue(t, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var x = t; x != null && !CoreTypes.Contains(x) && x != typeof(object); x = x.BaseType)
                foreach (var fi in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (x.Assembly == Engine ? !fi.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(fi.FieldType) : JsonUtility.IsSerialized(fi)) list.Add(fi);
            return FieldCache[t] = list.ToArray();
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        internal static Object CloneLoose(Object src)
        {
            var copy = (Object)New(src.GetType());
            if (copy.id == 0) copy.Register();
            var seen = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (var f in Fields(src.GetType())) f.SetValue(copy, Copy(f.GetValue(src), seen, 0, null));
            copy.hideFlags = src.hideFlags;
            return copy;
        }

        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.m_name, src.transform.GetType(), true);
            go.activeSelf = src.activeSelf; go.tag = src.tag; go.layer = src.layer; go.hideFlags = src.hideFlags;
            map[src] = go; map[src.transform] = go.transform;
            go.transform.SetLocal(src.transform.localPosition, src.transform.localRotation, src.transform.localScale);
            CopyFields(src.transform, go.transform);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)New(c.GetType());
                if (nc.id == 0) nc.Register();
                nc.go = go; go.components.Add(nc); Component.All.Add(nc);
                if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabledField;
                nc.hideFlags = c.hideFlags;
                CopyFields(c, nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children.ToList())
                CloneTree(child.go, map).transform.SetParentRaw(go.transform);
            return go;
        }

        static void CopyFields(object src, object dst)
        {
            var seen = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), seen, 0, null));
        }

        // Deep copies arrays, lists and serializable plain classes; Object references are kept (remapped later).
        static object Copy(object v, Dictionary<object, object> seen, int depth, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map != null && map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 12) return v;
            if (seen.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                if (t.GetElementType().IsPrimitive) { var pa = (Array)a.Clone(); seen[v] = pa; return pa; }
                var na = Array.CreateInstance(t.GetElementType(), a.Length); seen[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), seen, depth + 1, map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t); seen[v] = nl;
                foreach (var e in (IList)v) nl.Add(Copy(e, seen, depth + 1, map));
                return nl;
            }
            if (t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t) || !(t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == Engine)) return v;
            if (t.IsValueType && t.Assembly == Engine) return v;
            var copy = New(t); seen[v] = copy;
            foreach (var f in Fields(t)) f.SetValue(copy, Copy(f.GetValue(v), seen, depth + 1, map));
            if (t.IsValueType) seen.Remove(v);
            return copy;
        }

        internal static void Remap(Dictionary<Object, Object> map)
        {
            foreach (var clone in map.Values.ToList())
            {
                if (clone is GameObject) continue;
                var seen = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                foreach (var f in Fields(clone.GetType())) f.SetValue(clone, RemapValue(f.GetValue(clone), map, seen, 0));
            }
        }

        // Values were already deep-copied, so they can be patched in place.
        static object RemapValue(object v, Dictionary<Object, Object> map, Dictionary<object, object> seen, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 12 || typeof(Delegate).IsAssignableFrom(t)) return v;
            if (!t.IsValueType) { if (seen.ContainsKey(v)) return v; seen[v] = v; }
            if (v is Array a) { if (!t.GetElementType().IsPrimitive) for (int i = 0; i < a.Length; i++) a.SetValue(RemapValue(a.GetValue(i), map, seen, depth + 1), i); return v; }
            if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { for (int i = 0; i < l.Count; i++) l[i] = RemapValue(l[i], map, seen, depth + 1); return v; }
            if (t.Assembly == typeof(object).Assembly || !(t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == Engine)) return v;
            if (t.IsValueType && t.Assembly == Engine) return v;
            foreach (var f in Fields(t)) f.SetValue(v, RemapValue(f.GetValue(v), map, seen, depth + 1));
            return v;
        }
    }
    public enum FindObjectsSortMode { None, InstanceID }
}

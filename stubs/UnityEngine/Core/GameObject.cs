// Stand-in for UnityEngine: GameObject, Component, Behaviour, SendMessageOptions, PrimitiveType.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal int sceneHandle;
        Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform), false) { }
        public GameObject(string name, params Type[] components) : this(name, components?.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform), false)
        {
            foreach (var t in components ?? Type.EmptyTypes) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, Type transformType, bool quiet)
        {
            this.name = name;
            sceneHandle = SceneManagement.SceneManager.ActiveHandle;
            All.Add(this);
            m_transform = (Transform)Activator.CreateInstance(transformType, true);
            m_transform.go = this; components.Add(m_transform); Component.All.Add(m_transform);
        }

        public GameObject gameObject => this;
        public Transform transform => m_transform;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => !destroyed && activeSelf && (m_transform.parentT == null || m_transform.parentT.go.activeInHierarchy);
        public bool isStatic { get; set; }
        /// <summary>
        /// Any string is accepted here; Unity logs an error when the tag is not defined in the Tag
        /// Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is accepted in this stub; Unity requires a layer in the range 0 to 31 and logs
        /// an error otherwise.
        /// </summary>
        public int layer { get; set; }
        public SceneManagement.Scene scene => new SceneManagement.Scene(m_transform.root.go.sceneHandle);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (activeSelf == value || destroyed) return;
            bool was = activeInHierarchy; activeSelf = value;
            if (activeInHierarchy != was) { if (value) WakeTree(); else SleepTree(); }
        }
        public void SetActiveRecursively(bool state) { foreach (var t in GetComponentsInChildren<Transform>(true)) t.go.SetActive(state); }

        internal void WakeTree()
        {
            foreach (var c in components.ToArray()) { if (!activeInHierarchy) return; c.Wake(); }
            foreach (var t in m_transform.children.ToArray()) if (t.go.activeSelf && activeInHierarchy) t.go.WakeTree();
        }
        internal void SleepTree()
        {
            foreach (var c in components.ToArray()) { c.Sleep(); if (c is MonoBehaviour mb) mb.StopAllCoroutines(); }
            foreach (var t in m_transform.children.ToArray()) if (t.go.activeSelf) t.go.SleepTree();
        }

        internal void DestroyTree()
        {
            var tree = m_transform.GetComponentsInChildren<Transform>(true).Select(t => t.go).ToList();
            foreach (var g in tree) foreach (var c in g.components.ToArray()) { c.Sleep(); if (c is MonoBehaviour mb) mb.StopAllCoroutines(); }
            foreach (var g in tree) foreach (var c in g.components.ToArray()) if (c.awoken && !c.destroyed) Messages.Send(c, "OnDestroy");
            m_transform.SetParentRaw(null);
            foreach (var g in tree)
            {
                foreach (var c in g.components) { c.MarkDestroyed(); MonoBehaviour.CancelAllFor(c); }
                g.MarkDestroyed();
            }
        }

        internal void ReplaceTransform(Transform nt)
        {
            var old = m_transform;
            nt.go = this; nt.SetLocal(old.localPosition, old.localRotation, old.localScale);
            var parent = old.parentT; int idx = parent != null ? parent.children.IndexOf(old) : -1;
            if (parent != null) parent.children[idx] = nt;
            nt.parentT = parent;
            foreach (var ch in old.children) { ch.parentT = nt; nt.children.Add(ch); }
            old.children.Clear(); old.parentT = null;
            components[0] = nt; old.MarkDestroyed(); m_transform = nt;
            Component.All.Add(nt);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(m_transform)) return null;
                var nt = (Transform)Activator.CreateInstance(type, true); ReplaceTransform(nt); return nt;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            JsonUtility.FillSerializedDefaults(c);
            c.go = this; components.Add(c); Component.All.Add(c);
            if (activeInHierarchy) c.Wake();
            return c;
        }

        static bool Is<T>(Component c) => c is T && !c.destroyed;
        public T GetComponent<T>() { foreach (var c in components) if (Is<T>(c)) return (T)(object)c; return default; }
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type));
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public bool TryGetComponent(Type type, out Component component) { component = GetComponent(type); return component != null; }
        public T[] GetComponents<T>() => components.Where(Is<T>).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var t in m_transform.children.ToArray()) foreach (var g in t.go.Descendants(includeInactive)) yield return g;
        }
        internal IEnumerable<GameObject> Ancestors(bool includeInactive)
        {
            for (var t = m_transform; t != null; t = t.parentT) if (includeInactive || t.go.activeInHierarchy) yield return t.go;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { foreach (var g in Descendants(includeInactive)) { var c = g.GetComponent<T>(); if (c != null) return c; } return default; }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => Descendants(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Descendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) { foreach (var g in Ancestors(includeInactive)) { var c = g.GetComponent<T>(); if (c != null) return c; } return default; }
        public Component GetComponentInParent(Type type, bool includeInactive = false) => Ancestors(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => Ancestors(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInParent<T>(includeInactive)); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => Ancestors(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in components.ToArray()) if (!c.destroyed && Messages.Has(c.GetType(), methodName, 1)) { any = true; Messages.SendValue(c, methodName, value); }
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        /// <summary>
        /// The options argument is ignored. Each object gets DontRequireReceiver, so no error is
        /// logged when nothing receives the message, unlike Unity with RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var g in Descendants(false).ToList()) g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        /// <summary>
        /// As with BroadcastMessage here, options is ignored and a message with no receiver logs
        /// nothing.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var g in Ancestors(false).ToList()) g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        // ---- find ----
        static IEnumerable<GameObject> Alive => All.Where(g => !g.destroyed);
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            var segs = parts.Where(p => p.Length > 0).ToArray();
            foreach (var g in Alive)
            {
                if (!g.activeInHierarchy || g.m_name != segs[^1]) continue;
                var t = g.m_transform; bool ok = true;
                for (int i = segs.Length - 2; i >= 0 && ok; i--) { t = t.parentT; ok = t != null && t.go.m_name == segs[i]; }
                if (ok && (!rooted || t.parentT == null)) return g;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag with no match, or one that is not defined, gives null in this stub, unlike Unity,
        /// which throws a UnityException for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Alive.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Alive.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // With no PrimitiveFactory set, the result is a bare GameObject with only a Transform;
            // Unity's primitive carries a mesh filter, a mesh renderer and a collider.
            PrimitiveFactory?.Invoke(go, type);
            return go;
        }
        // Stand-in only: rendering/physics stand-ins add the mesh, renderer and collider that a primitive carries.
        public static Action<GameObject, PrimitiveType> PrimitiveFactory;
    }

    public class Component : Object
    {
        internal static readonly List<Component> All = new List<Component>();
        internal GameObject go;
        internal bool awoken, started, enabledState;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        internal virtual bool EnabledSelf => true;

        internal void Wake()
        {
            if (destroyed || go == null || !go.activeInHierarchy) return;
            if (!awoken) { awoken = true; Messages.Send(this, "Awake"); }
            if (!destroyed && EnabledSelf && !enabledState && go.activeInHierarchy) { enabledState = true; Messages.Send(this, "OnEnable"); }
        }
        internal void Sleep()
        {
            if (!enabledState) return;
            enabledState = false; Messages.Send(this, "OnDisable");
        }
        internal void DestroyComponent()
        {
            Sleep();
            if (this is MonoBehaviour mb) mb.StopAllCoroutines();
            if (awoken) Messages.Send(this, "OnDestroy");
            go?.components.Remove(this);
            MonoBehaviour.CancelAllFor(this);
            MarkDestroyed();
        }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public bool TryGetComponent(Type type, out Component component) => go.TryGetComponent(type, out component);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => go.GetComponents(results);
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => go.GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => go.GetComponentsInChildren(includeInactive, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => go.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false) => go.GetComponentInParent(type, includeInactive);
        public T[] GetComponentsInParent<T>() => go.GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => go.GetComponentsInParent<T>(includeInactive);
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) => go.GetComponentsInParent(includeInactive, results);
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => go.GetComponentsInParent(type, includeInactive);
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, parameter, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal override bool EnabledSelf => enabledField;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (go == null || !go.activeInHierarchy || destroyed) return;
                if (value) Wake(); else Sleep();
            }
        }
        // As in Unity, true from the behaviour's OnEnable on: while a hierarchy wakes, one not reached yet is not.
        public bool isActiveAndEnabled => enabledField && enabledState && go != null && go.activeInHierarchy && !destroyed;
    }

    // Finds and calls engine messages by name on any component or ScriptableObject, at any access level.
    internal static class Messages
    {
        internal sealed class Msg { public MethodInfo m; public Type[] ps; }
        static readonly Dictionary<(Type, string, int), Msg> Cache = new Dictionary<(Type, string, int), Msg>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo Find(Type type, string name, int maxArgs) => Lookup(type, name, maxArgs)?.m;
        static Msg Lookup(Type type, string name, int maxArgs)
        {
            var key = (type, name, maxArgs);
            if (Cache.TryGetValue(key, out var found)) return found;
            MethodInfo m = null;
            for (var t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
                foreach (var mi in t.GetMethods(Flags))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= maxArgs && (m == null || mi.GetParameters().Length > m.GetParameters().Length)) m = mi;
            return Cache[key] = m == null ? null : new Msg { m = m, ps = m.GetParameters().Select(p => p.ParameterType).ToArray() };
        }
        internal static bool Has(Type type, string name, int maxArgs = 0) => Lookup(type, name, maxArgs) != null;

        internal static bool Send(Object target, string name, params object[] args)
        {
            var msg = Lookup(target.GetType(), name, args.Length);
            if (msg == null) return false;
            var pass = msg.ps.Length == args.Length ? args : args.Take(msg.ps.Length).ToArray();
            for (int i = 0; i < msg.ps.Length; i++) if (pass[i] != null && !msg.ps[i].IsInstanceOfType(pass[i])) return false;
            Invoke(target, msg.m, pass);
            return true;
        }
        internal static void SendValue(Object target, string name, object value)
        {
            var msg = Lookup(target.GetType(), name, 1);
            if (msg == null) return;
            object arg = value;
            if (msg.ps.Length == 1 && value != null && !msg.ps[0].IsInstanceOfType(value))
            {
                try { arg = Convert.ChangeType(value, msg.ps[0]); }
                catch { Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": wrong parameter type"); return; }
            }
            Invoke(target, msg.m, msg.ps.Length == 0 ? Array.Empty<object>() : new[] { arg ?? (msg.ps[0].IsValueType ? Activator.CreateInstance(msg.ps[0]) : null) });
        }
        internal static object Invoke(Object target, MethodInfo m, object[] args, bool startCoroutine = true)
        {
            try
            {
                var r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (startCoroutine && r is System.Collections.IEnumerator e && target is MonoBehaviour mb && !mb.destroyed) mb.StartCoroutine(e);
                return r;
            }
            catch (Exception ex) { Debug.LogException(ex, target); return null; }
        }
    }
}

// Stand-in for UnityEngine.SceneManagement: Scene, SceneManager, LoadSceneMode, LoadSceneParameters. A scene is a name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public enum LocalPhysicsMode { None, Physics2D, Physics3D }
    public struct LoadSceneParameters
    {
        public LoadSceneMode loadSceneMode;
        public LocalPhysicsMode localPhysicsMode;
        public LoadSceneParameters(LoadSceneMode mode) { loadSceneMode = mode; localPhysicsMode = LocalPhysicsMode.None; }
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        SceneManager.Data D => SceneManager.Get(m_Handle);
        public int handle => m_Handle;
        public string name { get => D?.name; set { if (D != null) D.name = value; } }
        /// <summary>
        /// Always built from the name under Assets/Scenes; Unity gives the scene asset's real
        /// project path, whatever folder it sits in.
        /// </summary>
        public string path => D == null ? null : "Assets/Scenes/" + D.name + ".unity";
        public int buildIndex => D == null ? -1 : SceneManager.BuildScenes.IndexOf(D.name);
        public bool isLoaded => D?.loaded == true;
        /// <summary>
        /// Always false here; in the Unity editor it reports unsaved changes to the scene.
        /// </summary>
        public bool isDirty => false;
        public bool IsValid() => D != null;
        public int rootCount => Roots().Count();
        internal IEnumerable<GameObject> Roots() { var h = m_Handle; return GameObject.All.Where(g => !g.destroyed && g.transform.parentT == null && g.sceneHandle == h); }
        internal int RootIndex(GameObject go) => Roots().ToList().IndexOf(go);
        public GameObject[] GetRootGameObjects() => Roots().ToArray();
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(Roots()); }
        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public override string ToString() => name;
    }

    public static class SceneManager
    {
        internal sealed class Data { public int handle; public string name; public bool loaded; }
        sealed class Pending { public string name; public LoadSceneMode mode; public bool unload; public int handle; public AsyncOperation op; public int frame; }

        // Stand-in only: the scene names in build order, used by the index forms (the start fills it).
        public static readonly List<string> BuildScenes = new List<string>();
        internal const int DontDestroyHandle = -1;
        static readonly List<Data> scenes = new List<Data>();
        static readonly List<Pending> pending = new List<Pending>();
        static readonly Data dontDestroy = new Data { handle = DontDestroyHandle, name = "DontDestroyOnLoad", loaded = true };
        static int nextHandle;
        static Data active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager() => ResetScenes();
        internal static void ResetScenes()
        {
            scenes.Clear(); pending.Clear(); nextHandle = 0;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
            active = New("Untitled");
        }
        static Data New(string name) { var d = new Data { handle = ++nextHandle, name = name, loaded = true }; scenes.Add(d); return d; }
        internal static Data Get(int handle) => handle == DontDestroyHandle ? dontDestroy : scenes.FirstOrDefault(s => s.handle == handle);
        internal static int ActiveHandle => active.handle;

        public static int sceneCount => scenes.Count;
        public static int sceneCountInBuildSettings => BuildScenes.Count;
        public static Scene GetActiveScene() => new Scene(active.handle);
        public static bool SetActiveScene(Scene scene)
        {
            var d = Get(scene.handle);
            if (d == null || !d.loaded || d == dontDestroy) return false;
            if (d != active) { var old = active; active = d; activeSceneChanged?.Invoke(new Scene(old.handle), scene); }
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(scenes[index].handle);
        public static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.name == name)?.handle ?? 0);
        /// <summary>
        /// Matches on the file name alone, so a path in any folder with that file name finds the
        /// scene; Unity matches the scene's full path.
        /// </summary>
        public static Scene GetSceneByPath(string path) => GetSceneByName(System.IO.Path.GetFileNameWithoutExtension(path));
        public static Scene GetSceneByBuildIndex(int index) => index >= 0 && index < BuildScenes.Count ? GetSceneByName(BuildScenes[index]) : default;
        public static Scene CreateScene(string name) => new Scene(New(name).handle);
        /// <summary>
        /// Does nothing for a null, non-root or invalid argument, where Unity reports an error.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { if (go != null && go.transform.parentT == null && scene.IsValid()) go.sceneHandle = scene.handle; }

        static string NameOf(int index) => index >= 0 && index < BuildScenes.Count ? BuildScenes[index] : throw new ArgumentException("Scene index " + index + " is not in SceneManager.BuildScenes.");

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);
        /// <summary>
        /// Any name is loaded, whether or not it is in BuildScenes; Unity refuses a scene that is
        /// not in the build settings and logs an error.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode, false, -1, true);
        /// <summary>
        /// Returns an invalid default Scene; Unity returns the handle of the scene being loaded.
        /// </summary>
        public static Scene LoadScene(string sceneName, LoadSceneParameters parameters) { Queue(sceneName, parameters.loadSceneMode, false, -1, true); return default; }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode, false, -1).op;
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters parameters) => LoadSceneAsync(sceneName, parameters.loadSceneMode);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        /// <summary>
        /// The last loaded scene can be unloaded here, which leaves a fresh Untitled scene active;
        /// Unity refuses to unload the last loaded scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid() || scene.handle == DontDestroyHandle) return null;
            return Queue(scene.name, LoadSceneMode.Additive, true, scene.handle).op;
        }
        [Obsolete] public static bool UnloadScene(string sceneName) { var s = GetSceneByName(sceneName); if (!s.IsValid()) return false; Unload(Get(s.handle)); return true; }

        static Pending Queue(string name, LoadSceneMode mode, bool unload, int handle, bool sync = false)
        {
            var p = new Pending { name = name, mode = mode, unload = unload, handle = handle, op = new AsyncOperation(), frame = sync ? int.MinValue : Time.frameCount };
            pending.Add(p);
            return p;
        }

        // Runs at the end of a frame: LoadScene completes at the end of the frame it was asked in, async operations on a later frame.
        internal static void ProcessPending()
        {
            foreach (var p in pending.ToList())
            {
                if (p.frame >= Time.frameCount) continue;
                if (!p.op.allowSceneActivation && !p.unload) { p.op.progress = 0.9f; break; }
                pending.Remove(p);
                if (p.unload) { var d = Get(p.handle); if (d != null) Unload(d); }
                else Load(p.name, p.mode);
                p.op.Complete();
            }
        }

        static void Unload(Data d)
        {
            foreach (var g in new Scene(d.handle).Roots().ToList()) Object.DestroyNow(g);
            d.loaded = false; scenes.Remove(d);
            sceneUnloaded?.Invoke(new Scene(d.handle));
            if (active == d) { var old = active; active = scenes.FirstOrDefault() ?? New("Untitled"); activeSceneChanged?.Invoke(new Scene(old.handle), new Scene(active.handle)); }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var d in scenes.ToList())
                {
                    foreach (var g in new Scene(d.handle).Roots().ToList()) Object.DestroyNow(g);
                    d.loaded = false; scenes.Remove(d);
                    sceneUnloaded?.Invoke(new Scene(d.handle));
                }
            }
            var nd = New(name);
            if (mode == LoadSceneMode.Single)
            {
                var old = active; active = nd;
                Time.LevelLoaded();
                activeSceneChanged?.Invoke(new Scene(old.handle), new Scene(nd.handle));
            }
            sceneLoaded?.Invoke(new Scene(nd.handle), mode);
        }
    }
}

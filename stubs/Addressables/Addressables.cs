// Stand-in for Unity Addressables (UnityEngine.AddressableAssets): Addressables, AssetReference. Assets come from a stand-in registry (Addressables.Register), else from Resources.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    public class InvalidKeyException : Exception
    {
        public object Key { get; }
        public Type Type { get; }
        public InvalidKeyException(object key, Type type) : base($"No Addressable asset for key '{key}' of type {type.Name}.") { Key = key; Type = type; }
    }

    public static class Addressables
    {
        static readonly Dictionary<string, object> registry = new Dictionary<string, object>();
        static readonly Dictionary<GameObject, AsyncOp> instances = new Dictionary<GameObject, AsyncOp>();
        static Addressables() { EngineLoop.AddReset(() => { registry.Clear(); instances.Clear(); }); }

        // Stand-in only: what the content catalog would map a key (address or GUID) to.
        public static void Register(string key, object asset) => registry[key] = asset;
        public static void Unregister(string key) => registry.Remove(key);

        static string Key(object key) => key is AssetReference r ? r.AssetGUID : key?.ToString() ?? "";

        static object Find(object key, Type type)
        {
            var k = Key(key);
            if (registry.TryGetValue(k, out var a) && a != null && type.IsInstanceOfType(a) && !(a is Object o && !o)) return a;
            if (typeof(Object).IsAssignableFrom(type) && Resources.Load(k, type) is Object r) return r;
            throw new InvalidKeyException(k, type);
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            var op = new AsyncOp<TObject>(); op.Later(() => Find(key, typeof(TObject)));
            return new AsyncOperationHandle<TObject>(op);
        }

        /// <summary>
        /// trackHandle is ignored, so every instance is recorded for ReleaseInstance; real
        /// Addressables tracks the request only when trackHandle is true.
        /// </summary>
        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false, bool trackHandle = true)
            => Spawn(key, prefab => Object.Instantiate(prefab, parent, instantiateInWorldSpace));
        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Vector3 position, Quaternion rotation, Transform parent = null, bool trackHandle = true)
            => Spawn(key, prefab => Object.Instantiate(prefab, position, rotation, parent));
        static AsyncOperationHandle<GameObject> Spawn(object key, Func<GameObject, GameObject> make)
        {
            var op = new AsyncOp<GameObject>();
            op.Later(() => { var go = make((GameObject)Find(key, typeof(GameObject))); instances[go] = op; return go; });
            return new AsyncOperationHandle<GameObject>(op);
        }

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            var op = new AsyncOp<SceneInstance>(); var name = Key(key);
            var ao = SceneManager.LoadSceneAsync(name, loadMode);
            var si = new SceneInstance { m_Name = name, m_Op = ao };
            ao.priority = priority; ao.allowSceneActivation = activateOnLoad;
            // With activation the handle finishes when the engine load completes; without it, the
            // handle finishes on a later frame whether or not loading is done, whereas the real
            // handle waits until loading reaches the activation step.
            if (activateOnLoad) ao.completed += _ => op.Finish(si, null);
            else op.Later(() => si);
            return new AsyncOperationHandle<SceneInstance>(op);
        }

        public static AsyncOperationHandle<SceneInstance> UnloadSceneAsync(SceneInstance scene, bool autoReleaseHandle = true)
        {
            var op = new AsyncOp<SceneInstance>();
            var ao = SceneManager.UnloadSceneAsync(scene.Scene);
            if (ao == null) op.Later(() => throw new ArgumentException("Scene '" + scene.m_Name + "' is not loaded."));
            else ao.completed += _ => op.Finish(scene, null);
            return new AsyncOperationHandle<SceneInstance>(op);
        }
        public static AsyncOperationHandle<SceneInstance> UnloadSceneAsync(AsyncOperationHandle<SceneInstance> handle, bool autoReleaseHandle = true)
        {
            var h = UnloadSceneAsync(handle.Result, autoReleaseHandle);
            if (autoReleaseHandle) Release(handle);
            return h;
        }

        /// <summary>
        /// This only marks the operation released so IsValid turns false, and nothing is unloaded;
        /// real Addressables drops a reference count and can unload the asset.
        /// </summary>
        public static void Release(AsyncOperationHandle handle) { if (handle.m_Op != null) handle.m_Op.released = true; }
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) => Release((AsyncOperationHandle)handle);

        public static bool ReleaseInstance(GameObject instance)
        {
            if (instance == null || !instances.TryGetValue(instance, out var op)) return false;
            instances.Remove(instance); op.released = true; Object.Destroy(instance);
            return true;
        }
    }

    [Serializable]
    public class AssetReference
    {
        [SerializeField] string m_AssetGUID = "";
        AsyncOperationHandle m_Handle;

        public AssetReference() { }
        public AssetReference(string guid) { m_AssetGUID = guid ?? ""; }

        public string AssetGUID => m_AssetGUID;
        public virtual object RuntimeKey => m_AssetGUID;
        public virtual bool RuntimeKeyIsValid() => !string.IsNullOrEmpty(m_AssetGUID);
        public AsyncOperationHandle OperationHandle => m_Handle;
        public virtual Object Asset => m_Handle.IsValid() ? m_Handle.Result as Object : null;
        public bool IsValid() => m_Handle.IsValid();

        public virtual AsyncOperationHandle<TObject> LoadAssetAsync<TObject>()
        {
            if (m_Handle.IsValid()) Debug.LogError("Attempting to load AssetReference that has already been loaded. Handle is exposed through getter OperationHandle");
            var h = Addressables.LoadAssetAsync<TObject>(this); m_Handle = h;
            return h;
        }
        public virtual AsyncOperationHandle<GameObject> InstantiateAsync(Vector3 position, Quaternion rotation, Transform parent = null) => Addressables.InstantiateAsync(this, position, rotation, parent);
        public virtual AsyncOperationHandle<GameObject> InstantiateAsync(Transform parent = null, bool instantiateInWorldSpace = false) => Addressables.InstantiateAsync(this, parent, instantiateInWorldSpace);
        public virtual void ReleaseAsset() { if (m_Handle.IsValid()) Addressables.Release(m_Handle); m_Handle = default; }
        public virtual void ReleaseInstance(GameObject obj) => Addressables.ReleaseInstance(obj);
    }
}

/*
 * Keeps the open world's reusable proxy objects and outdoor objects in one singleton that also
 * runs in edit mode. GrabProxies, run from the inspector button, fills each Proxy's
 * instantiatedProxy. It reuses a same-named child or instantiates the prefab under this transform,
 * hides each proxy and moves them to the end of the child order. ShowProxy and HideProxy then
 * reuse those single objects by index, and OnDestroy destroys them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class OpenWorldManager : MonoBehaviour
{
    /// <summary>
    /// Plain ascending comparison of sibling indices, matching the default int order; used by
    /// GrabProxies.
    /// </summary>
    public class Comp : IComparer<int>
    {
        public int Compare(int x, int y)
        {
            return x.CompareTo(y);
        }
    }

    [System.Serializable]
    public class Proxy
    {
        /// <summary>
        /// Prefab reference; instantiatedProxy is the one scene object GrabProxies makes or finds
        /// for it.
        /// </summary>
        public GameObject proxy;
        public GameObject instantiatedProxy;
    }

    [System.Serializable]
    public class TerrainLayerSurfaceType
    {
        public string terrainLayerName;
        public GroundSurfaceType groundSurfaceType;
    }

    public const string PrefabPath = "Prefabs/General/OpenWorldManager";

    public static OpenWorldManager _instance;

    [Header("Proxy Setup")]
    [InspectorButton("Grab Proxies", "GrabProxies", 200, false)]
    public string openWorldTerrainPath;
    public Proxy[] proxies;

    public static float proxyVertPercent = 0.5f;

    [Tooltip("To specific what outdoor objects are in open world. Then when we go to some scaves, we will disable these.")]
    public GameObject[] outdoorObjects;

    /// <summary>
    /// Terrain grid: 14 chunks of 300 units give 4200 units each way, so X and Z run from -2100 to
    /// -2100 + 4200 = 2100.
    /// </summary>
    public const float terrainSize = 300.0f;
    public const float terrainStartX = -2100.0f;
    public const float terrainStartZ = -2100.0f;
    public const int terrainChunkHeight = 14;
    public const int terrainChunkWidth = 14;

    [Tooltip("To store each TerrainLayer is what kind of GroundSurfaceType")]
    public TerrainLayerSurfaceType[] terrainLayerSurfaceTypes;

    /// <summary>
    /// Goes through Instance, so checking it runs the same prefab-loading path.
    /// </summary>
    public static bool Available
    {
        get
        {
            return Instance != null;
        }
    }

    public static OpenWorldManager Instance
    {
        get
        {
            bool newInstanceCreated = CommonGameFunction.LoadInstanceFromPrefab<OpenWorldManager>(ref _instance, PrefabPath, "OpenWorldManager");
            if (newInstanceCreated)
            {
                // Awake is sent when a new instance was created, so that _instance points at it.
                _instance.SendMessage("Awake");
            }

            return _instance;
        }
    }

    public void Awake()
    {
        _instance = this;
    }

    public void OnDestroy()
    {
        // Destroys every instantiatedProxy, including ones GrabProxies found as existing children.
        for (int i = 0; i < proxies.Length; ++i)
        {
            Destroy(proxies[i].instantiatedProxy);
        }
    }

    public GameObject ShowProxy(Vector3 position, int proxyIndex, Material[] materials)
    {
        // An index outside proxies returns null. Each index has one object, so showing it again
        // moves it instead of making a copy.
        if (proxyIndex >= 0 && proxyIndex < proxies.Length)
        {
            GameObject proxy = proxies[proxyIndex].instantiatedProxy;
            // Random yaw of 0 to 360 degrees on each call, around Y only.
            proxy.transform.rotation = Quaternion.Euler(0.0f, Random.Range(0.0f, 360.0f), 0.0f);
            proxy.transform.position = position;
            proxy.SetActive(true);

            return proxy;
        }
        else
        {
            return default;
        }
    }

    public void HideProxy(int index)
    {
        if (index >= 0 && index < proxies.Length)
        {
            proxies[index].instantiatedProxy.SetActive(false);
        }
    }

    public void OutdoorVisibility(bool inEnable)
    {
        foreach (GameObject outdoorObj in outdoorObjects)
        {
            outdoorObj.SetActive(inEnable);
        }
    }

    public void GrabProxies()
    {
        List<int> siblings = new List<int>();

        for (int i = 0; i < proxies.Length; ++i)
        {
            // Searches only direct children by the prefab's name, so running GrabProxies again
            // reuses earlier copies instead of duplicating them.
            Transform child = proxies[i].proxy != null ? transform.Find(proxies[i].proxy.name) : null;

            if (child != null)
            {
                siblings.Add(child.transform.GetSiblingIndex());

                // Because this asset 'proxyPine05' has error in Unity, so we can't see it.
                if (child.name == "proxyPine05")
                {
                    child.Rotate(Vector3.left * 90);
                }

                proxies[i].instantiatedProxy = child.gameObject;
            }
            else if (proxies[i].proxy != null)
            {
                proxies[i].instantiatedProxy = Instantiate(proxies[i].proxy, Vector3.zero, Quaternion.identity);
                proxies[i].instantiatedProxy.name = proxies[i].proxy.name;
                proxies[i].instantiatedProxy.transform.SetParent(transform);

                siblings.Add(proxies[i].instantiatedProxy.transform.GetSiblingIndex());
            }

            // Every proxy starts hidden until ShowProxy activates it.
            if (proxies[i].instantiatedProxy)
            {
                proxies[i].instantiatedProxy.SetActive(false);
            }
        }

        // Put it back to last index, because we put all terrains in the last prior.
        int[] array = siblings.ToArray();
        // Sorted ascending so the loop below can move the highest index first.
        System.Array.Sort(array, new Comp());

        // Example: with 10 children and siblings [2, 5], child 5 moves to 9, then child 2 moves to
        // 8. Moving the higher index first shifts only children above it, so index 2 is still
        // valid when its turn comes.
        int index = transform.childCount - 1;
        for (int i = array.Length - 1; i >= 0; --i)
        {
            int siblingIndex = array[i];
            transform.GetChild(siblingIndex).SetSiblingIndex(index);
            index--;
        }
    }
}

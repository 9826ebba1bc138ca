using UnityEngine;

public static class CommonGameFunction
{
    // Fills inInstance from the scene, else from the prefab under Resources/inPrefabPath; true when a new one was made.
    public static bool LoadInstanceFromPrefab<T>(ref T inInstance, string inPrefabPath, string inName) where T : Component
    {
        if (inInstance != null)
            return false;

        inInstance = Object.FindObjectOfType<T>();
        if (inInstance != null)
            return false;

        GameObject prefab = Resources.Load<GameObject>(inPrefabPath);
        if (prefab == null || prefab.GetComponent<T>() == null)
            return false;

        GameObject go = Object.Instantiate(prefab);
        go.name = inName;
        inInstance = go.GetComponent<T>();
        return true;
    }
}

using System.Collections.Generic;
using UnityEngine;

// The scene objects under a tag, looked up once and kept while they live.
public static class TagManager
{
    public static readonly Dictionary<string, GameObject[]> _sceneObjects = new Dictionary<string, GameObject[]>();

    public static GameObject[] CachedSObjValue(string inTag)
    {
        GameObject[] objects;
        if (!_sceneObjects.TryGetValue(inTag, out objects) || System.Array.Exists(objects, o => o == null))
            _sceneObjects[inTag] = objects = GameObject.FindGameObjectsWithTag(inTag);
        return objects;
    }
}

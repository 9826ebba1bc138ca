using System.Collections.Generic;
using UnityEngine;

// The tag names that the game compares colliders against, and the scene objects under a tag, looked up once and kept
// while they live.
public class TagManager
{
    [System.Serializable]
    public class Names
    {
        public string player = "Player";
    }

    public static readonly TagManager inst = new TagManager();

    public Names names = new Names();

    public static readonly Dictionary<string, GameObject[]> _sceneObjects = new Dictionary<string, GameObject[]>();

    public static GameObject[] CachedSObjValue(string inTag)
    {
        GameObject[] objects;
        if (!_sceneObjects.TryGetValue(inTag, out objects) || System.Array.Exists(objects, o => o == null))
            _sceneObjects[inTag] = objects = GameObject.FindGameObjectsWithTag(inTag);
        return objects;
    }
}

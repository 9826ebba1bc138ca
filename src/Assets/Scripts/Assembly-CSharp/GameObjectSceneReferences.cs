using UnityEngine;

// Finds objects of the loaded scenes by the reference name that prefabs keep for them.
public static class GameObjectSceneReferences
{
    public static GameObject GetGameObjectRef(string inReference)
    {
        return string.IsNullOrEmpty(inReference) ? null : GameObject.Find(inReference);
    }
}

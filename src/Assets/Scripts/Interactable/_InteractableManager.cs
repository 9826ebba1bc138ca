using UnityEngine;

// Where the world's interactables are kept.
public static class _InteractableManager
{
    public static GameObject _objectHolder;

    // The object that holds them, made when first asked for in a scene.
    public static GameObject ObjectHolder => _objectHolder != null ? _objectHolder : _objectHolder = new GameObject("ObjectHolder");
}

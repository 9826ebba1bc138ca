using UnityEngine;

public static partial class ExtensionMethods
{
    // The transform that places the game object in the world.
    public static Transform GameTransform(GameObject inGameObject) => inGameObject.transform;
}

using System.Collections;
using UnityEngine;

// Where aiming starts from: the main camera of the loaded scene. GameMain refreshes it after each scene load.
public class AimLocator
{
    public static AimLocator inst => SingletonManager.Get<AimLocator>();

    public Camera _camera;

    public Camera Camera => _camera;

    public IEnumerator Refresh()
    {
        // The scene's objects are awake one frame after the load.
        yield return null;
        _camera = Camera.main;
    }
}

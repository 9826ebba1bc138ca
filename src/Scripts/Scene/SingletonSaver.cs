using System.Collections;
using UnityEngine;

// Carries the singletons over a scene load: GameMain starts it when it loads a scene.
public static class SingletonSaver
{
    public static IEnumerator SaveCurrentSingleton()
    {
        // Singletons made by SingletonManager already live on objects kept by DontDestroyOnLoad; the settings saved in
        // PlayerPrefs are written before the old scene goes.
        PlayerPrefs.Save();
        yield break;
    }
}

using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Scenes added on top of the loaded ones by name.
public static class SceneAdd
{
	public static void EnableSceneAdd(string inSceneName, Action inOnLoaded, MonoBehaviour inRequester)
	{
		if (SceneManager.GetSceneByName(inSceneName).isLoaded)
		{
			if (inOnLoaded != null)
				inOnLoaded();
			return;
		}

		AsyncOperation load = SceneManager.LoadSceneAsync(inSceneName, LoadSceneMode.Additive);
		if (inOnLoaded != null)
			load.completed += operation => inOnLoaded();
	}
}

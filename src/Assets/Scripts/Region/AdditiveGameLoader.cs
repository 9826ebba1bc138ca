using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The spawn points that an additive scene offers the player on the way in.
public class AdditiveSceneEffectData
{
	public Transform[] spawnPoints = new Transform[0];
}

// Loads additive scenes (caves, boss rooms) beside the world.
public static class AdditiveGameLoader
{
	// Load the scene additively; AdditiveSceneEnter.preLoadAction runs once it is in.
	public static void LoadAdditiveAsync(string inSceneName)
	{
		Action postLoad = AdditiveSceneEnter.preLoadAction;
		AdditiveSceneEnter.preLoadAction = null;
		AsyncOperation operation = SceneManager.LoadSceneAsync(inSceneName, LoadSceneMode.Additive);
		if (operation == null)
			postLoad?.Invoke();
		else
			operation.completed += _ => postLoad?.Invoke();
	}

	// The AdditiveScene of a loaded scene and its spawn points.
	public static void GetAdditiveScene(string inSceneName, out AdditiveScene outScene, out AdditiveSceneEffectData outEffectData)
	{
		outScene = null;
		string name = AdditiveScene.LocationNameRemoveIndex(inSceneName);
		foreach (AdditiveScene scene in UnityEngine.Object.FindObjectsOfType<AdditiveScene>())
		{
			if (scene.gameObject.scene.name == name)
			{
				outScene = scene;
				break;
			}
		}
		outEffectData = new AdditiveSceneEffectData();
		if (outScene != null && outScene.spawnPoints != null)
			outEffectData.spawnPoints = outScene.spawnPoints;
	}

	// Enter the scene from inReturnPoint, the place to come back out at; the splash screen covers the load when asked.
	public static void LoadScene(Transform inReturnPoint, string inSceneName, Action inPostLoad, bool inUseSplashScreen)
	{
		AdditiveSceneEnter.enterExitScene = inReturnPoint.gameObject.scene.name;
		AdditiveSceneEnter.enterSpawnPoint = inReturnPoint.name;
		AdditiveSceneEnter.locationName = AdditiveScene.LocationNameRemoveIndex(inSceneName);
		bool splash = inUseSplashScreen && GameMain.inst != null;
		if (splash)
			GameMain.inst.FadeOut(true, AdditiveSceneEnter.locationName, 0f, 0f, 0.5f);
		AdditiveSceneEnter.preLoadAction = () =>
		{
			if (splash)
				GameMain.inst.FadeIn();
			inPostLoad?.Invoke();
		};
		LoadAdditiveAsync(AdditiveSceneEnter.locationName);
	}
}

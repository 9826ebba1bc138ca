using System;

// The additive scene being entered: where it was entered from, so that leaving it brings the player back there.
public static class AdditiveSceneEnter
{
	public static Action preLoadAction;
	public static string enterExitScene;
	public static string enterSpawnPoint;
	public static string locationName;
	public static bool autoSave;

	static AdditiveSceneEnter()
	{
		UnityEngine.EngineLoop.AddReset(() => { preLoadAction = null; enterExitScene = enterSpawnPoint = locationName = null; autoSave = false; });
	}
}

/*
 * Keeps one checkpoint for the whole game, cleared to default on EngineLoop reset. A read gets it
 * back only for the scene it was recorded in, matched by scene name alone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// The main checkpoint: the location (and place) where the player comes back into a scene.
public static class CheckpointSystem
{
	public struct CheckpointData
	{
		public string sceneName;
		public string locationName;
		public bool hasTransform;
		public Vector3 position;
		public Quaternion rotation;
	}

	static CheckpointData _main;

	static CheckpointSystem()
	{
		EngineLoop.AddReset(() => _main = default(CheckpointData));
	}

	public static CheckpointData GetMainCheckpointData(Scene inScene)
	{
		// For any other scene, the result carries only that scene's name, with no location and
		// hasTransform false, so callers should check hasTransform before using position or
		// rotation.
		return _main.sceneName == inScene.name ? _main : new CheckpointData { sceneName = inScene.name };
	}

	public static void SetMainCheckpointData(CheckpointData inData)
	{
		_main = inData;
	}

	public static void SetMainCheckpointData(string inLocationName, Vector3 inPosition, Quaternion inRotation)
	{
		// Stamps the currently active scene, not the caller's scene.
		_main = new CheckpointData { sceneName = SceneManager.GetActiveScene().name, locationName = inLocationName, hasTransform = true, position = inPosition, rotation = inRotation };
	}
}

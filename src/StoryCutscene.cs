/*
 * Instantiates a cutscene prefab under the given parent, attaches the caller's play, stop and
 * finish callbacks to the first DynamicTimeline in it (inactive ones included), starts it and
 * returns the new object. The single instance is created on first access.
 */
using System;
using TalneRex.Streaming;
using UnityEngine;

// Starts the story cutscenes: a cutscene prefab is made and its timeline played.
public class StoryCutscene
{
	public static StoryCutscene _instance;

	public static StoryCutscene Instance
	{
		get
		{
			if (_instance == null)
				_instance = new StoryCutscene();
			return _instance;
		}
	}

	public GameObject StartCutscene(GameObject inCutscenePrefab, Transform inParent, Action inOnPlay, Action inOnStop, Action<DynamicTimeline> inOnFinish)
	{
		GameObject cutscene = UnityEngine.Object.Instantiate(inCutscenePrefab, inParent);
		DynamicTimeline timeline = cutscene.GetComponentInChildren<DynamicTimeline>(true);
		timeline.onPlayCallback = inOnPlay;
		timeline.stopCallback = inOnStop;
		timeline.onFinishCallback = inOnFinish;
		timeline.PlayDyanmicTimeline();
		return cutscene;
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

// The scene's main object as the menus reach it: the player's avatar, the post process presets, the screen effects of the main canvas.
public partial class Main : MonoBehaviour
{
	[Serializable]
	public class MainCanvas
	{
		public Behaviour _frost;
		public Behaviour _screenOverlay;
		public Behaviour _screenOverlay2;
		public Behaviour _radialBlur;
	}

	// Holds the object whose gravity comes back after photo mode moved the camera's body about.
	[Serializable]
	public class RestoreGravity
	{
		public GravityPointObject GravityPointObject;
	}

	public static Main _instance;
	public static PlayerAvatar sPlayerAvatar;
	public static bool jokerGame;
	public static readonly List<string> _spawnRequests = new List<string>();

	public static Main Instance => _instance != null ? _instance : (_instance = FindObjectOfType<Main>());

	public SaveLoadManager saveLoadManager = new SaveLoadManager();
	public MainCanvas _mainCanvas = new MainCanvas();
	public RestoreGravity _restoreGravity = new RestoreGravity();

	public void Awake()
	{
		_instance = this;
	}

	public static bool IsJokerGame() => jokerGame;

	// Debug spawning: the request is kept for the spawners at the targets to pick up.
	public static void SpawnEnemyAtTargets(string inID, bool inAtTargets, int inType)
	{
		_spawnRequests.Add(inID + (inAtTargets ? "@targets:" : ":") + inType);
		Debug.Log("Spawn requested " + inID + " type " + inType);
	}

	public static void SendEvent(GameObject inTarget, string inEvent, object inData)
	{
		if (inTarget != null)
			inTarget.SendMessage(inEvent, inData, SendMessageOptions.DontRequireReceiver);
	}
}

// An object that falls towards a gravity point.
public class GravityPointObject : MonoBehaviour
{
}

// The colour grading and effects that one post process preset turns on.
[Serializable]
public class PostProcessPreset
{
	public string name;
	public bool colorGrading;
	public bool ao;
	public bool bloom;
	public bool chromaticAberration;
	public bool grain;
}

// The save settings the menus read: the post process presets the player can choose.
[Serializable]
public class SaveLoadManager
{
	public PostProcessPreset[] PostProcessPresets = new PostProcessPreset[0];
}

// The rider the menus know: teleports, states and its bike.
public class PlayerAvatar : MonoBehaviour
{
	public class State
	{
	}

	public Transform bike;
	public State stateActive;
	public State rideStateOld;
	public Transform[] teleportLocations = new Transform[0];

	public void TeleportToLocation(int inLocation)
	{
		if (inLocation >= 0 && inLocation < teleportLocations.Length && teleportLocations[inLocation] != null)
			transform.SetPositionAndRotation(teleportLocations[inLocation].position, teleportLocations[inLocation].rotation);
	}

	public void ForceStateChange(State inState)
	{
		rideStateOld = stateActive;
		stateActive = inState;
	}

	// Leaving the demo from the pause menu goes back to the main menu.
	public void StartDemoExitFromPauseMenu()
	{
		GameManager.Instance.ReturnToMainMenu();
	}
}

// A conversation state of the avatar; the state it goes to once the dialog ends.
public class DialogStateGeneric : PlayerAvatar.State
{
	public PlayerAvatar.State nextState;
}

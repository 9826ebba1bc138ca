using System;
using System.Collections.Generic;
using System.IO;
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

	/// <summary>
	/// Falls back to searching the scene when Awake has not run yet, and keeps what it finds. It
	/// stays null when the scene holds no Main.
	/// </summary>
	public static Main Instance => _instance != null ? _instance : (_instance = FindObjectOfType<Main>());

	public SaveLoadManager saveLoadManager = new SaveLoadManager();
	public MainCanvas _mainCanvas = new MainCanvas();
	public RestoreGravity _restoreGravity = new RestoreGravity();

	public void Awake()
	{
		// Set here so Instance returns this object without a scene search.
		_instance = this;
		// The save folder and its file list are made on Awake, before any menu lists the slots.
		saveLoadManager.Init();
	}

	public static bool IsJokerGame() => jokerGame;

	// Back to the game after a menu: unpauses it.
	public void resumeAction()
	{
		// Only a paused game is unpaused, so calling this from a menu that never paused does
		// nothing.
		if (GameMain.Paused)
			GameMain.inst.Pause(false);
	}

	// Debug spawning: the request is kept for the spawners at the targets to pick up.
	public static void SpawnEnemyAtTargets(string inID, bool inAtTargets, int inType)
	{
		// Example: ID "A" with type 2 gives "A@targets:2" at the targets, or "A:2" otherwise.
		// Requests are only added here.
		_spawnRequests.Add(inID + (inAtTargets ? "@targets:" : ":") + inType);
		Debug.Log("Spawn requested " + inID + " type " + inType);
	}

	public static void SendEvent(GameObject inTarget, string inEvent, object inData)
	{
		// A null target is ignored. DontRequireReceiver lets a target without a matching method
		// take the message with no error.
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

// The save settings the menus read: the post process presets the player can choose, and the save slots: one folder per
// slot under the save path, holding the slot's save file, with the slot names listed in a file beside them.
[Serializable]
public class SaveLoadManager
{
	public const string SaveFolderName = "SaveFiles";

	public PostProcessPreset[] PostProcessPresets = new PostProcessPreset[0];
	public string _fileName = "Save" + TalneRex.Manager.DataManager.SaveFileExtension;
	public int SlotID;
	public bool JustSaveNewFile;
	[Tooltip("Minutes played, as the save menu shows them")]
	public float _gameDuration;
	public bool _fromTitleScreen;
	public string LoadFileName;

	/// <summary>
	/// Goes through Main.Instance, so a Main must exist in the scene.
	/// </summary>
	public static SaveLoadManager Instance => Main.Instance.saveLoadManager;

	/// <summary>
	/// Example: a persistent data path P gives P/SaveFiles. The slot folders and FileNames.txt sit
	/// directly inside it.
	/// </summary>
	public string _savePath => Application.persistentDataPath + "/" + SaveFolderName;
	public string _fileFolderPath => _savePath;
	public string _fileNamesPath => _savePath + "/FileNames.txt";

	// The save folder and its file list, there before any menu lists them.
	public void Init()
	{
		Directory.CreateDirectory(_savePath);
		// An existing list is kept as it is. Only a missing one is created, and empty.
		if (!File.Exists(_fileNamesPath))
			File.WriteAllText(_fileNamesPath, "");
	}

	// A new file's slot: the first File_{n} folder not made yet.
	public int NextFreeSlot()
	{
		// Counts up from 0 and stops at the first gap, so with File_0 and File_2 present this
		// returns 1.
		int slot = 0;
		while (Directory.Exists(_fileFolderPath + "/File_" + slot))
			slot++;
		return slot;
	}

	// Saves the game into the slot's folder.
	public void SaveGame(int inSlotID)
	{
		SlotID = inSlotID;
		// The slot folder must exist before the save writes into it. CreateDirectory does nothing
		// when it is already there.
		Directory.CreateDirectory(_fileFolderPath + "/File_" + inSlotID);
		Init();
		// PlayTime divided by 60. Example: a PlayTime of 5400 is kept as 90.
		_gameDuration = TalneRex.Manager.DataManager.Instance.PlayTime / 60f;
		// The game is given a path relative to the save folder, without the file extension.
		GameMain.inst.Save(true, false, SaveFolderName + "/File_" + inSlotID + "/" + Path.GetFileNameWithoutExtension(_fileName));
	}

	// Reads the chosen slot's save file, then brings the world in with that save.
	public void LoadGame()
	{
		// LoadFileName names the slot folder, for example File_3. When the read fails, nothing is
		// loaded and no scene changes.
		if (TalneRex.Manager.DataManager.Instance.LoadFileToMemory(_fileFolderPath + "/" + LoadFileName + "/" + _fileName, _savePath,
			out TalneRex.Data.PlayerSave player, out TalneRex.Data.BossSave boss, out TalneRex.Data.PrefsSave prefs, out TalneRex.Data.WorldSave world))
		{
			GameMain.inst.Load(player, boss, prefs, world);
			GameMain.inst.LoadScene(GameMain.inst.m_InGameSceneName, GameMain.inst.startInMenuMode);
		}
	}

	// The preview kept in the slot's save file.
	public Texture GetScreenshot(int inSlotID)
	{
		// FileMode.Open throws when the slot has no save file. The stream is closed as the method
		// returns.
		using (FileStream fs = new FileStream(_fileFolderPath + "/File_" + inSlotID + "/" + _fileName, FileMode.Open))
		{
			TalneRex.Manager.DataManager.Instance.InternalPeekHeader(fs, new BinaryReader(fs), out float playTime, out TalneRex.Data.Difficulty difficulty, out Texture2D texture);
			return texture;
		}
	}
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
		// An index out of range or an empty entry leaves the avatar where it is.
		if (inLocation >= 0 && inLocation < teleportLocations.Length && teleportLocations[inLocation] != null)
			transform.SetPositionAndRotation(teleportLocations[inLocation].position, teleportLocations[inLocation].rotation);
	}

	public void ForceStateChange(State inState)
	{
		// The state being left is kept before it is replaced.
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

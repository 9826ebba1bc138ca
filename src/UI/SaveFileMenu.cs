/*
 * Lists save folders as buttons for loading or saving. OpenMenu removes the previous buttons, adds
 * a "New File" button and, when loading, adds one button per folder under the save path, filled
 * from that folder's save file and header. A click sets the save slot and then loads from the
 * title screen, saves or screenshots in photo mode, or asks before saving during play. OnGameSaved
 * adds a button for a newly saved slot and makes sure its folder, empty save file and name-list
 * entry exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SaveFileMenu : TalneRex.UI.UIWindow
{
	public RawImage screenshot;
	[Tooltip("The text to show selected file name")]
	public Text selectedFileName;
	[Tooltip("The text to show the last time played for the selected file")]
	public Text selectedFileLastTime;
	[Tooltip("The text to show the difficulty for the selected file")]
	public Text selectedFileDifficulty;
	[Tooltip("All difficulty background dot")]
	public RawImage[] selectedFileDifficultyDots;
	[Tooltip("The text to show how long you played the selected file")]
	public Text selectedFilePlayTime;
	[Tooltip("Where we want to put all file button under")]
	public RectTransform filesScrollContent;
	[Tooltip("The file button prefab")]
	public FileButton fileButtonPrefab;
	[Tooltip("The new file button to create new save file when we click it")]
	public Button newFileButton;
	public GameObject
		saveGameTitle,
		loadGameTitle;
	public Button backButton;

	/// <summary>
	/// Set by FileButtonOnClick when a click leaves the screen; the next load-mode open replays it,
	/// while save mode selects it after the frame and then clears it.
	/// </summary>
	public Button _lastSelectFileButton = null;
	/// <summary>
	/// Main buttons of every FileButton created by AddFileButton, destroyed on the next open.
	/// </summary>
	public List<Button> _tempFiles = new List<Button> ();

	public override void Awake ()
	{
		base.Awake ();
	}

	// Opened as a window (the pause menu's Load Game), it lists the saved files as the title's Load Game does.
	public override void Open ()
	{
		OpenMenu (true);
	}

	public bool OpenMenu (bool inIsLoadGame)
	{
		base.Open ();

		// FileButtonOnClick loads directly only when the menu was opened from the Menu scene.
		Main.Instance.saveLoadManager._fromTitleScreen = GameMain.inst.CurrentScene == GameScene.Menu;
		saveGameTitle.SetActive (!inIsLoadGame);
		loadGameTitle.SetActive (inIsLoadGame);
		this.newFileButton.gameObject.SetActive (!inIsLoadGame);
		if (_tempFiles.Count > 0)
		{
			for (int i = 0; i < _tempFiles.Count; i++)
			{
				// Entries already destroyed elsewhere, for example by DestroyFileContent, compare
				// equal to null and are skipped.
				if (_tempFiles [i] != null)
					Destroy (_tempFiles [i].gameObject);
			}
			_tempFiles = new List<Button> ();
		}
		// This "New File" button is added in both modes, while the separate newFileButton field is
		// hidden in load mode.
		FileButton newFileButton = AddFileButton ("New File", "", false);
		newFileButton.IsNewFileButton = true;
		newFileButton.ButtonClickEvent.AddListener (FileButtonOnClick);
		Button button = backButton.GetComponent<Button> ();
		// Clearing the listeners first stops Back from being added again on every open.
		button.onClick.RemoveAllListeners ();
		button.onClick.AddListener (Back);
		if (inIsLoadGame)
		{
			Debug.Log ("_savefilepath " + Main.Instance.saveLoadManager._savePath);
			DirectoryInfo info = new DirectoryInfo (Main.Instance.saveLoadManager._savePath);
			DirectoryInfo[] fileDirectories = info.GetDirectories ();
			for (int i = 0; i < fileDirectories.Length; i++)
			{
				FileButton button2 = AddFileButton (fileDirectories[i].Name, "", inIsLoadGame);
				// With nothing remembered, the first folder is shown and selected; its events run
				// before FileButtonOnClick is added, so that call does not start a load.
				if (i == 0 && _lastSelectFileButton == null)
				{
					button2.ButtonClickEvent.Invoke (button2.MainButton);
					button2.ButtonImageInfoEvent.Invoke (button2.ButtonName, button2.FileContainTexts [0]);
				}
				button2.ButtonClickEvent.AddListener (FileButtonOnClick);
			}

			if (_lastSelectFileButton != null)
			{
				FileButton fileButton = _lastSelectFileButton.GetComponent<FileButton> ();
				fileButton.ButtonImageInfoEvent.Invoke (fileButton.ButtonName, fileButton.FileContainTexts[0]);
				fileButton.ButtonClickEvent.Invoke (_lastSelectFileButton);
			}
		}
		else
		{
			StartCoroutine (WaitToUnhighlight ());
		}
		return true;
	}

	public FileButton AddFileButton (string inFileName, string inDateTime, bool inIsLoadGame)
	{
		FileButton button = Instantiate (fileButtonPrefab);
		button.transform.SetParent (filesScrollContent, false);
		button.ButtonName = inFileName;
		button.ButtonImageInfoEvent.AddListener (ShowFileInfo);
		// In load mode the whole save file is read into slot 0, so a folder that lacks the file
		// makes File.ReadAllText throw.
		button.FileContainTexts [0] = inIsLoadGame ? File.ReadAllText (Main.Instance.saveLoadManager._fileFolderPath + "/" + inFileName + "/" + Main.Instance.saveLoadManager._fileName) : "";
		button.FileContainTexts [1] = inDateTime;
		if (inIsLoadGame)
			DataManager.Instance.PeekHeader (Main.Instance.saveLoadManager._fileFolderPath + "/" + inFileName + "/" + Main.Instance.saveLoadManager._fileName, button);

		_tempFiles.Add (button.MainButton);
		return button;
	}

	// The chosen file's name shows as the selected file.
	public void ShowFileInfo (string inFileName, string inFileText)
	{
		selectedFileName.text = inFileName;
	}

	public void AddJustSaveNewFile (bool inResult)
	{
		if (inResult)
		{
			// When the save succeeded, adds a button for the current slot at the top and shows and
			// selects it through its own events.
			FileButton newButton = AddFileButton ("File_" + Main.Instance.saveLoadManager.SlotID, " ", true);
			newButton.transform.SetAsFirstSibling ();
			newButton.ButtonClickEvent.AddListener (FileButtonOnClick);
			newButton.ButtonImageInfoEvent.Invoke (newButton.ButtonName, newButton.FileContainTexts [0]);
			newButton.ButtonClickEvent.Invoke (newButton.MainButton);
		}
	}

	public void OnGameSaved ()
	{
		if (Main.Instance.saveLoadManager.JustSaveNewFile)
		{
			// The children are copied to an array first because SetSiblingIndex reorders them
			// during the loop.
			RectTransform[] rectTransforms = new RectTransform[filesScrollContent.childCount];
			for (int i = 0; i < filesScrollContent.childCount; i++)
				rectTransforms[i] = filesScrollContent.transform.GetChild (i).GetComponent<RectTransform> ();
			foreach (var button in rectTransforms)
			{
				// Moving each non-new button to index 1 in turn leaves the new-file button first
				// and the rest reversed: [N, A, B, C] becomes [N, C, B, A].
				if (button.GetComponent<FileButton> ().IsNewFileButton == false)
					button.SetSiblingIndex (1);
			}

			FileButton newButton = AddFileButton ("File_" + Main.Instance.saveLoadManager.SlotID, " ", true);
			newButton.MainButton.onClick.AddListener (() =>
			{
				screenshot.texture = SaveLoadManager.Instance.GetScreenshot (Main.Instance.saveLoadManager.SlotID);
				
				newButton.transform.SetAsFirstSibling ();
				
				selectedFileName.text = "File_" + Main.Instance.saveLoadManager.SlotID;
				selectedFileLastTime.text = DateTime.Now.ToString ();
				Difficulty difficultySetting = DataManager.Instance.PlayerData.Difficulty;
				// Undefined shows Easy, Veteran Medium and Expert Hard; any other value leaves the
				// previous text.
				switch (difficultySetting)
				{
				case Difficulty.Undefined:
					selectedFileDifficulty.text = "Easy";
					break;
				case Difficulty.Veteran:
					selectedFileDifficulty.text = "Medium";
					break;
				case Difficulty.Expert:
					selectedFileDifficulty.text = "Hard";
					break;
				}
				// Capped at 6000000; the first figure is floor(t / 60) and the second is t % 60,
				// so 125 shows "2hr 5m".
				float playTime = Main.Instance.saveLoadManager._gameDuration > 6000000 ? 6000000 : Main.Instance.saveLoadManager._gameDuration;
				int hours = Mathf.FloorToInt (playTime / 60);
        		int seconds = Mathf.FloorToInt(playTime % 60);
				selectedFilePlayTime.text = hours.ToString () + "hr " + seconds.ToString () + "m";
			});

			// Files are only created when the selected object is the new-file button.
			if (EventSystem.current.currentSelectedGameObject.GetComponent<FileButton> ().IsNewFileButton)
			{
				//	If Save screen & New File button selected
				string newFilePath = Application.persistentDataPath + "/SaveFiles/" + "File_" + Main.Instance.saveLoadManager.SlotID;
				if (!Directory.Exists(newFilePath))
				{
					Directory.CreateDirectory (newFilePath);
				}
				if (!File.Exists (newFilePath + "/" + Main.Instance.saveLoadManager._fileName))
				{
					// The using statement has an empty body, so it creates an empty file and
					// disposes the writer straight away.
					using (StreamWriter streamWriter = File.CreateText (newFilePath + "/" + Main.Instance.saveLoadManager._fileName));
				}

				// The slot name is appended only while the names file has 25 lines or fewer.
				if (File.ReadLines (Main.Instance.saveLoadManager._fileNamesPath).Count() <= 25)
				{
					StreamWriter writer = new StreamWriter (Main.Instance.saveLoadManager._fileNamesPath, true);
					writer.WriteLine ("File_" + Main.Instance.saveLoadManager.SlotID);
					writer.Close ();
				}

				PhotoModeManager.Instance.TurnOffAndClearRenderTexture ();
			}
		}
	}

	public IEnumerator WaitToUnhighlight ()
	{
		yield return new WaitForEndOfFrame ();

		// Runs after the frame ends so that the selection lands on a button that has already been
		// built.
		if (_lastSelectFileButton && EventSystem.current != null)
			EventSystem.current.SetSelectedGameObject (_lastSelectFileButton.gameObject);

		_lastSelectFileButton = null;
	}

	public override void OnDisable ()
	{
		base.OnDisable ();
	}

	public override void Focus ()
	{
		base.Focus ();
	}

	public void FileButtonOnClick (Button inButton)
	{
		bool exitScreen = true;
		FileButton fileButton = inButton.GetComponent<FileButton> ();
		// The new-file button takes the next free slot; any other button parses the number after
		// "File_", so "File_3" gives slot 3, and a non-numeric suffix makes int.Parse throw.
		Main.Instance.saveLoadManager.SlotID = fileButton.IsNewFileButton ? Main.Instance.saveLoadManager.NextFreeSlot () : int.Parse (fileButton.ButtonName.Substring ("File_".Length));

		if (Main.Instance.saveLoadManager._fromTitleScreen)
		{
			Main.Instance.saveLoadManager.LoadFileName = selectedFileName.text;
			Close ();
			Main.Instance.saveLoadManager.LoadGame ();
		}
		else if (PhotoModeManager.Instance.UsingPhotoMode)
		{
			if (inButton.GetComponent<FileButton> ().IsNewFileButton)
			{
				Main.Instance.saveLoadManager.JustSaveNewFile = true;
				Main.Instance.saveLoadManager.SaveGame (Main.Instance.saveLoadManager.SlotID);
			}
			else
			{
				Close ();
				PhotoModeManager.Instance.ActuallyDoScreenshotInRenderTexture ();
			}
		}
		else
		{
			exitScreen = false;
			// Saving during play stays on this screen and asks first; confirming saves to the slot
			// and resumes.
			Menu.Instance.SaveGameQuestion (() => {Main.Instance.saveLoadManager.SaveGame (Main.Instance.saveLoadManager.SlotID); Main.Instance.resumeAction ();});
		}

		// The button is remembered only when this screen exits.
		if (exitScreen)
		{
			_lastSelectFileButton = inButton;
		}
	}

	public void DestroyFileContent ()
	{
		// Starts at 1 to keep the first child. Destroy takes effect only after the frame, so
		// childCount does not change during the loop.
		for (int i = 1; i < filesScrollContent.transform.childCount; i++)
			Destroy (filesScrollContent.transform.GetChild (i).gameObject);
	}

	// The file list is built again the next time the menu opens.
	public void ForceDataRefresh ()
	{
		_lastSelectFileButton = null;
		DestroyFileContent ();
	}
}

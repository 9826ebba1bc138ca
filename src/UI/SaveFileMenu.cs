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

	public Button _lastSelectFileButton = null;
	public List<Button> _tempFiles = new List<Button> ();

	public override void Awake ()
	{
		base.Awake ();
	}

	public bool OpenMenu (bool inIsLoadGame)
	{
		base.Open ();

		saveGameTitle.SetActive (!inIsLoadGame);
		loadGameTitle.SetActive (inIsLoadGame);
		this.newFileButton.gameObject.SetActive (!inIsLoadGame);
		if (_tempFiles.Count > 0)
		{
			for (int i = 0; i < _tempFiles.Count; i++)
			{
				if (_tempFiles [i] != null)
					Destroy (_tempFiles [i].gameObject);
			}
			_tempFiles = new List<Button> ();
		}
		FileButton newFileButton = AddFileButton ("New File", "", false);
		newFileButton.IsNewFileButton = true;
		newFileButton.ButtonClickEvent.AddListener (FileButtonOnClick);
		Button button = backButton.GetComponent<Button> ();
		button.onClick.RemoveAllListeners ();
		button.onClick.AddListener (Back);
		if (inIsLoadGame)
		{
			Debug.Log ("_savefilepath " + Application.persistentDataPath);
			FileInfo[] saveFiles = DataManager.Instance.GetSaveFiles (true, true);
			for (int i = 0; i < saveFiles.Length; i++)
			{
				FileButton button2 = AddFileButton (Path.GetFileNameWithoutExtension (saveFiles[i].Name), saveFiles[i].LastWriteTime.ToString (), inIsLoadGame);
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
		button.FileContainTexts [0] = inIsLoadGame ? SaveFilePath (inFileName) : "";
		button.FileContainTexts [1] = inDateTime;
		if (inIsLoadGame)
			DataManager.Instance.PeekHeader (button.FileContainTexts [0], button);

		_tempFiles.Add (button.MainButton);
		return button;
	}

	/// <summary>
	/// Where the save file of that name is.
	/// </summary>
	public static string SaveFilePath (string inFileName)
	{
		return Path.Combine (Application.persistentDataPath, inFileName + DataManager.SaveFileExtension);
	}

	public void AddJustSaveNewFile (bool inResult)
	{
		if (inResult)
		{
			FileButton newButton = AddFileButton (DataManager.Instance.SaveFileName, " ", true);
			newButton.transform.SetAsFirstSibling ();
			newButton.ButtonClickEvent.AddListener (FileButtonOnClick);
			newButton.ButtonImageInfoEvent.Invoke (newButton.ButtonName, newButton.FileContainTexts [0]);
			newButton.ButtonClickEvent.Invoke (newButton.MainButton);
		}
	}

	public void OnGameSaved ()
	{
		if (DataManager.Instance.SaveResult)
		{
			RectTransform[] rectTransforms = new RectTransform[filesScrollContent.childCount];
			for (int i = 0; i < filesScrollContent.childCount; i++)
				rectTransforms[i] = filesScrollContent.transform.GetChild (i).GetComponent<RectTransform> ();
			foreach (var button in rectTransforms)
			{
				if (button.GetComponent<FileButton> ().IsNewFileButton == false)
					button.SetSiblingIndex (1);
			}

			FileButton newButton = AddFileButton (DataManager.Instance.SaveFileName, DateTime.Now.ToString (), true);
			newButton.MainButton.onClick.AddListener (() =>
			{
				screenshot.texture = newButton.image != null ? newButton.image.texture : null;
				
				newButton.transform.SetAsFirstSibling ();
				
				selectedFileName.text = newButton.ButtonName;
				selectedFileLastTime.text = DateTime.Now.ToString ();
				Difficulty difficultySetting = DataManager.Instance.PlayerData.Difficulty;
				switch (difficultySetting)
				{
				case Difficulty.Veteran:
					selectedFileDifficulty.text = "Veteran";
					break;
				case Difficulty.Expert:
					selectedFileDifficulty.text = "Expert";
					break;
				default:
					selectedFileDifficulty.text = "Normal";
					break;
				}
				float playTime = DataManager.Instance.PlayTime > 6000000 ? 6000000 : DataManager.Instance.PlayTime;
				int hours = Mathf.FloorToInt (playTime / 3600);
        		int minutes = Mathf.FloorToInt(playTime / 60 % 60);
				selectedFilePlayTime.text = hours.ToString () + "hr " + minutes.ToString () + "m";
			});
		}
	}

	public IEnumerator WaitToUnhighlight ()
	{
		yield return new WaitForEndOfFrame ();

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

		if (loadGameTitle.activeSelf)
		{
			// Load: the file's data goes back into the game, then the game loads it.
			if (fileButton != null && !fileButton.IsNewFileButton)
				LoadFile (fileButton.FileContainTexts [0]);
		}
		else if (fileButton != null && fileButton.IsNewFileButton)
		{
			GameMain.inst.Save (true, false);
		}
		else
		{
			// Save over the chosen file.
			exitScreen = false;
			if (fileButton != null && DataManager.Instance.CheckValidFileName (fileButton.ButtonName, true))
				GameMain.inst.Save (true, false, fileButton.ButtonName);
		}

		if (exitScreen)
		{
			_lastSelectFileButton = inButton;
		}
	}

	/// <summary>
	/// Read the save file into the game's data and hand it to GameMain.
	/// </summary>
	public bool LoadFile (string inPath)
	{
		DataManager dataManager = DataManager.Instance;
		if (!dataManager.LoadFileToMemory (inPath, Application.persistentDataPath, out PlayerSave playerSave, out BossSave bossSave, out PrefsSave prefsSave, out WorldSave worldSave) ||
			!dataManager.LoadMemoryToData (playerSave, bossSave, prefsSave, worldSave))
			return false;

		GameMain.inst.Load (playerSave, bossSave, prefsSave, worldSave);
		return true;
	}

	public void DestroyFileContent ()
	{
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

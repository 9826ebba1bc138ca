/*
 * A save/load menu entry whose name setter keeps the label in step; a click on the main button
 * raises two events in order, first the name with the first content text, then the button itself.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// One save file in the save/load menu: its name, its texts (contents, date), its play time and preview.
/// </summary>
public class FileButton : MonoBehaviour
{
	[Serializable]
	public class ClickEvent : UnityEvent<Button> { }
	[Serializable]
	public class ImageInfoEvent : UnityEvent<string, string> { }

	[Tooltip("The button the player clicks")]
	public Button mainButton;
	[Tooltip("The text that shows the file name")]
	public Text nameText;
	[Tooltip("The text that shows the play time of the file")]
	public TextMeshProUGUI time;
	[Tooltip("The preview of the file, tinted by its difficulty")]
	public RawImage image;

	public ClickEvent _buttonClickEvent = new ClickEvent();
	public ImageInfoEvent _buttonImageInfoEvent = new ImageInfoEvent();
	/// <summary>
	/// Two slots; the click handler reads only slot 0, which is null until a caller fills it.
	/// </summary>
	public string[] _fileContainTexts = new string[2];
	public string _buttonName;
	public bool _isNewFileButton;

	public Button MainButton => mainButton;
	public ClickEvent ButtonClickEvent => _buttonClickEvent;
	public ImageInfoEvent ButtonImageInfoEvent => _buttonImageInfoEvent;
	public string[] FileContainTexts => _fileContainTexts;
	public bool IsNewFileButton { get => _isNewFileButton; set => _isNewFileButton = value; }

	public string ButtonName
	{
		get => _buttonName;
		set
		{
			_buttonName = value;
			if (nameText != null)
				nameText.text = value;
		}
	}

	public void Awake()
	{
		// The listener is added once, in Awake; if mainButton is unset at that moment, neither
		// event ever fires.
		if (mainButton != null)
			mainButton.onClick.AddListener(() => { _buttonImageInfoEvent.Invoke(_buttonName, _fileContainTexts[0]); _buttonClickEvent.Invoke(mainButton); });
	}
}

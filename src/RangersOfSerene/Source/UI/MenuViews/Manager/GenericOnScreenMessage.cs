/*
 * Shows a text for displayTime seconds, falling back to the log when there is no UI manager or
 * message window; each new message restarts the countdown.
 */
using TalneRex.UI;
using UnityEngine;
using UnityEngine.UI;

// A message shown on screen for a few seconds.
public class GenericOnScreenMessage : UIWindow
{
	public Text messageText;
	public float displayTime = 3f;
	public float _hideTime;

	public static void DisplayMessage(string inMessage)
	{
		UIManager ui = UIManager.Instance;
		if (ui == null || ui._genericOnScreenMessage == null)
		{
			Debug.Log(inMessage);
			return;
		}
		ui._genericOnScreenMessage.Show(inMessage);
	}

	public void Show(string inMessage)
	{
		if (messageText != null)
			messageText.text = inMessage;
		// Unscaled time keeps running while the game is paused, so the message still hides.
		_hideTime = Time.unscaledTime + displayTime;
		if (!IsOpen)
			Open();
	}

	public void Update()
	{
		if (IsOpen && Time.unscaledTime >= _hideTime)
			Close(false, true);
	}
}

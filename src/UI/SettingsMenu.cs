using UnityEngine;

public class SettingsMenu : TalneRex.UI.UIWindow
{
	public void Language ()
	{
	}

	public void Graphics ()
	{
	}

	public void Options ()
	{
	}

	public void JoypadControls ()
	{
	}

	public void KeyboardControls ()
	{
	}
}

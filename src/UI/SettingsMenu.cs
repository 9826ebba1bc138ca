/*
 * Each method opens one of UIManager.inst's settings sub-menus: language, graphics, options,
 * joypad or keyboard controls.
 */
using UnityEngine;

public class SettingsMenu : TalneRex.UI.UIWindow
{
	public void Language ()
	{
		UIManager.inst.LanguageMenu.Open ();
	}

	public void Graphics ()
	{
		UIManager.inst.GraphicsMenu.Open ();
	}

	public void Options ()
	{
		UIManager.inst.OptionsMenu.Open ();
	}

	public void JoypadControls ()
	{
		UIManager.inst.XboxControlsMenu.Open ();
	}

	public void KeyboardControls ()
	{
		UIManager.inst.KeyboardControlsMenu.Open ();
	}
}

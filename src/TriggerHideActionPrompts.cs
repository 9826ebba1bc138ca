/*
 * Hides the action prompt HUD while the player is inside and shows it again on exit.
 */
using UnityEngine;
using UnityEngine.UI;
using TalneRex;
using TalneRex.Data;
using System.Runtime.CompilerServices;

public class TriggerHideActionPrompts : TriggerOnlyByPlayer
{
	public ActionPromptHUD _hiddenHud;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		// Only finds an active HUD. The reference is kept so that exit re-shows that same object.
		_hiddenHud = FindObjectOfType<ActionPromptHUD>();
		if (_hiddenHud != null)
			_hiddenHud.gameObject.SetActive(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		if (_hiddenHud != null)
			_hiddenHud.gameObject.SetActive(true);
		_hiddenHud = null;
	}
}

/*
 * Turns off every enabled sun-shaft effect in the scene while the player is inside, and turns the
 * same ones back on at exit.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityStandardAssets.ImageEffects;

public class TriggerNoSunShafts : TriggerOnlyByPlayer
{
	public List<SunShafts> _turnedOff = new List<SunShafts>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		foreach (SunShafts shafts in FindObjectsOfType<SunShafts>())
		{
			// Only the shafts this trigger switched off are recorded, so shafts that were already
			// off stay off after exit.
			if (shafts.enabled)
			{
				shafts.enabled = false;
				_turnedOff.Add(shafts);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		// Skips shafts destroyed in the meantime.
		foreach (SunShafts shafts in _turnedOff)
			if (shafts != null)
				shafts.enabled = true;
		_turnedOff.Clear();
	}
}

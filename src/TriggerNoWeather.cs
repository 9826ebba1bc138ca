/*
 * Turns weather off while the player is inside and back on at exit, through the shared
 * WeatherManager.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class TriggerNoWeather : TriggerOnlyByPlayer
{
	public WeatherManager _weatherManager;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		// Cached on first entry; exit does nothing if no manager was found.
		if (_weatherManager == null)
			_weatherManager = WeatherManager.Inst;
		if (_weatherManager != null)
			_weatherManager.WeatherActiveToggle(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		if (_weatherManager != null)
			_weatherManager.WeatherActiveToggle(true);
	}
}

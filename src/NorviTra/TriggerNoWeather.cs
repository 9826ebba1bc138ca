using UnityEngine;
using System.Runtime.CompilerServices;
using TalneRex.Themes;

public class TriggerNoWeather : TriggerOnlyByPlayer
{
	public WeatherManager _weatherManager;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
	}
}

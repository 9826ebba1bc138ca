/*
 * Lights chosen keyboard keys in set colours while the player is inside, and turns them off on
 * exit, through the LED library's per-key call.
 */
using UnityEngine;
using InControl;
using System.Runtime.CompilerServices;

public class TriggerLightKeyboardKeys : TriggerOnlyByPlayer
{
	public KeyboardKey[] keys;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		for (int i = 0; i < keys.Length; i++)
		{
			Color color = keys[i].color;
			// Colour channels run from 0 to 1 and are sent as 0 to 100, rounded up: 0.5 gives 50,
			// and 0.333 gives 34.
			LedCSharp.LedCSharp_1_0.logiLedSetLightingForKeyWithKeyName(keys[i].key, Mathf.CeilToInt(color.r * 100), Mathf.CeilToInt(color.g * 100), Mathf.CeilToInt(color.b * 100));
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		for (int i = 0; i < keys.Length; i++)
			LedCSharp.LedCSharp_1_0.logiLedSetLightingForKeyWithKeyName(keys[i].key, 0, 0, 0);
	}

	[System.Serializable]
	public class KeyboardKey
	{
		public LedCSharp.keyboardNames key;

		public Color color;

	}
}

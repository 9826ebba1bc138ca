using UnityEngine;
using InControl;
using System.Runtime.CompilerServices;

public class TriggerLightKeyboardKeys : TriggerOnlyByPlayer
{
	public KeyboardKey[] keys;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
	}

	[System.Serializable]
	public class KeyboardKey
	{
		public LedCSharp.keyboardNames key;

		public Color color;

	}
}

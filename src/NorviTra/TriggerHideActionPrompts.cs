using UnityEngine;
using UnityEngine.UI;
using TalneRex;
using TalneRex.Data;
using System.Runtime.CompilerServices;

public class TriggerHideActionPrompts : TriggerOnlyByPlayer
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
	}
}

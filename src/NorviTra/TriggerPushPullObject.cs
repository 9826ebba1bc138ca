using UnityEngine;
using RootMotion.FinalIK;
using TalneRex.Data;
using TalneRex.Generics;
using UnityEngine.Events;
using TalneRex.Manager;
using System.Runtime.CompilerServices;

public class TriggerPushPullObject : TriggerOnlyByPlayer
{
	public Transform lockOnTarget;
	public UnityEvent onReleaseEvent;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void StartPushPull()
	{
		
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void EndPushPull(bool inWasReleased)
	{
		
	}
}

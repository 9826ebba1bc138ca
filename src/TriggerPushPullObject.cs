/*
 * Base for pushable and pullable objects. Entering locks the player on to lockOnTarget and leaving
 * drops it, while StartPushPull and EndPushPull set the lock-on state and, on release, fire
 * onReleaseEvent; subclasses override these.
 */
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

	// Inside, the player locks on to this object's target.
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		if (lockOnTarget != null && Player != null)
		{
			Player.VisibleParameters.lockOnCurTarget = lockOnTarget;
			Player.LockOnOverride = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		// Clears the lock only if it still points at this object's target, so another area's lock
		// is left alone.
		if (lockOnTarget != null && Player != null && Player.VisibleParameters.lockOnCurTarget == lockOnTarget)
		{
			Player.VisibleParameters.lockOnCurTarget = null;
			Player.LockOnOverride = false;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void StartPushPull()
	{
		if (Player != null)
			Player.LockOnState = LockOnStateType.Acquired;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void EndPushPull(bool inWasReleased)
	{
		if (Player != null)
			Player.LockOnState = LockOnStateType.Lost;
		// The release event fires only for a release, not for every ended pull.
		if (inWasReleased && onReleaseEvent != null)
			onReleaseEvent.Invoke();
	}
}

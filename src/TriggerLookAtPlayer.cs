/*
 * Points each listed look-at IK at the player while the player is inside, and restores each
 * previous target on exit.
 */
using RootMotion.FinalIK;
using TalneRex.Data;
using UnityEngine;
using System.Runtime.CompilerServices;

public class TriggerLookAtPlayer : TriggerOnlyByPlayer
{
	public LookAtIK[] lookAts;

	public Transform[] _target;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Awake()
	{
		base.Awake();

		// There is one saved slot per look-at, matched by index, so lookAts must not change size
		// after Awake.
		_target = new Transform[lookAts.Length];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		for (int i = 0; i < lookAts.Length; i++)
		{
			_target[i] = lookAts[i].solver.target;
			lookAts[i].solver.target = Player.transform;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		for (int i = 0; i < lookAts.Length; i++)
		{
			lookAts[i].solver.target = _target[i];
		}
	}
}

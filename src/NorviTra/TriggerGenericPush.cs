using TalneRex.Data;
using RootMotion.FinalIK;
using UnityEngine;
using AwesomeTechnologies.VegetationSystem;
using TalneRex.Generics;
using TalneRex.Interaction;
using TalneRex.Manager;
using System.Runtime.CompilerServices;

public class TriggerGenericPush : TriggerOnlyByPlayer
{
	public float force;
	public float forceWithSail;
	public bool forceDirectionAwayFromPivot;
	[Tooltip("Direction away from pivot won't take height into account.")]
	public bool zeroOutHeight;

	public bool _inTrigger;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{

	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Update()
	{
	}
}

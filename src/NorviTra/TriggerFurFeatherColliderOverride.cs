using UnityEngine;
using System.Runtime.CompilerServices;

public class TriggerFurFeatherColliderOverride : TriggerOnlyByPlayer
{
	public Vector3 furCenter;
	public float furHeight;
	public float furRadius;

	public Vector3 _furCenter;
	public Vector3 _furClimbCenter;
	public float _furHeight;
	public float _furClimbHeight;
	public float _furRadius;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{

	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{

	}
}

/*
 * Pushes the player every frame while they are inside. Enter and exit only flip _inTrigger, and
 * Update applies the impulse.
 */
using TalneRex.Data;
using RootMotion.FinalIK;
using UnityEngine;
using AwesomeTechnologies.VegetationSystem;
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
		_inTrigger = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		_inTrigger = false;
	}

	// Pushes the player along this trigger's forward, or away from its pivot; harder while gliding on the sail.
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Update()
	{
		base.Update();
		if (!_inTrigger || Player == null)
			return;
		Vector3 direction = transform.forward;
		if (forceDirectionAwayFromPivot)
		{
			// Points from the pivot to the player. If the player stands right on the pivot,
			// Normalize leaves the zero vector at zero and there is no push.
			direction = Player.transform.position - transform.position;
			if (zeroOutHeight)
				direction.y = 0f;
			direction.Normalize();
		}
		float push = Player.glidingDetail.gliding ? forceWithSail : force;
		// Scaled by frame time, so force is per second: 10 at 60 fps gives about 0.17 a frame.
		Player.rigidbodyExpanded.AddImpact(direction, push * Time.deltaTime);
	}
}

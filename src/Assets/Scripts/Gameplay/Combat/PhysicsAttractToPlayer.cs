/*
 * While the player is inside the trigger, a Rigidbody is pulled toward a point one unit above the
 * player by a force scaled per axis. Outside the trigger, the pull strength eases back to zero.
 */
using UnityEngine;
using TalneRexLibrary;
using UnityEngine.Serialization;
using Utility = TalneRex.Utility;

public class PhysicsAttractToPlayer : TriggerOnlyByPlayer
{
	[FormerlySerializedAs("_rb")] public Rigidbody rb;

	public override void EnterTriggerAction()
	{
		_inTrigger = true;
	}

	public override void ExitTriggerAction()
	{
		_inTrigger = false;
	}

	public float attractForce = 0.0f;
	
	public float xScale;
	public float yScale;
	public float zScale;

	public bool _inTrigger;

	public void FixedUpdate()
	{
		if (_inTrigger == false)
		{
			attractForce = Mathf.Lerp(attractForce, 0.0f, Time.fixedDeltaTime * 5.0f);
			return;
		}
		
		// Lerp with 5 × fixedDeltaTime closes a fixed share of the gap each step. With a 0.02 s
		// step it closes 10%, so 0 goes to 0.5, then 0.95.
		attractForce = Mathf.Lerp(attractForce, 5.0f, Time.fixedDeltaTime * 5.0f);
		Vector3 distance = (Player.Instance.transform.position + Vector3.up) - transform.position;

		Vector3 force = new Vector3();
		// A zero scale on an axis removes the pull along that axis.
		force.x = distance.x * xScale;
		force.y = distance.y * yScale;
		force.z = distance.z * zScale;
		
		rb.AddForce(force * attractForce * Time.fixedDeltaTime);
	}
}

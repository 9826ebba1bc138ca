/*
 * Swaps the player's fur capsule for this trigger's own shape while the player is inside, and puts
 * the player's values back on exit. Entry saves the five current values into the underscore fields
 * before overwriting them, and exit writes those saved values back, so the two must run in that
 * order.
 */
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

	public FurFeatherCollider _furFeatherCollider;

	// The player's fur capsule takes this area's shape while inside and gets its own back on leaving.
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		// Looked up again on each entry; with no player or no fur component, nothing is saved or
		// changed.
		_furFeatherCollider = PlayerGameObject != null ? PlayerGameObject.GetComponentInChildren<FurFeatherCollider>() : null;
		if (_furFeatherCollider == null)
			return;
		_furCenter = _furFeatherCollider.furCenter;
		_furClimbCenter = _furFeatherCollider.furClimbCenter;
		_furHeight = _furFeatherCollider.furHeight;
		_furClimbHeight = _furFeatherCollider.furClimbHeigh;
		_furRadius = _furFeatherCollider.furRadius;
		_furFeatherCollider.furCenter = furCenter;
		// Climbing gets the same centre and height as standing, so the shape holds in both poses.
		_furFeatherCollider.furClimbCenter = furCenter;
		_furFeatherCollider.furHeight = furHeight;
		_furFeatherCollider.furClimbHeigh = furHeight;
		_furFeatherCollider.furRadius = furRadius;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		if (_furFeatherCollider == null)
			return;
		_furFeatherCollider.furCenter = _furCenter;
		_furFeatherCollider.furClimbCenter = _furClimbCenter;
		_furFeatherCollider.furHeight = _furHeight;
		_furFeatherCollider.furClimbHeigh = _furClimbHeight;
		_furFeatherCollider.furRadius = _furRadius;
		// Clearing the reference makes a repeated exit do nothing.
		_furFeatherCollider = null;
	}
}

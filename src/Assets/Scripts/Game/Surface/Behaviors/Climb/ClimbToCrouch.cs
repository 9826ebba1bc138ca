/*
 * Holds the curve IDs and matching pre-allocated EffectorCurve objects for the left foot, right
 * foot and transform when moving from climb to crouch. It also has a step-forward distance that
 * has no tooltip and defaults to 0.
 */
using UnityEngine;

public class ClimbToCrouch : FSMBehavior
{
	[Tooltip("Curves ID we want to apply to left foot effector while the character is from climb to crouch")]
	public string leftFootCurveID;
	[Tooltip("Curves ID we want to apply to right foot effector while the character is from climb to crouch")]
	public string rightFootCurveID;
	[Tooltip("Curves ID we want to apply to transform effector while the character is from climb to crouch")]
	public string transformCurveID;
	public float stepForward;
	public Player _player;
	public EffectorCurve _leftFootCurve = new EffectorCurve();
	public EffectorCurve _rightFootCurve = new EffectorCurve();
	public EffectorCurve _transformCurve = new EffectorCurve();
}

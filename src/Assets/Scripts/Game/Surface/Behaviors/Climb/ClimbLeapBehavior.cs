/*
 * Declares the settings and working fields of a climb-leap state that derives from FSMBehavior,
 * with no methods of its own. The curve IDs come in two sets, first/second hand and foot for an
 * ordinary leap and left/right hand and foot for a leap into a pull-up. Each set matches a
 * pre-allocated EffectorCurve below. A TargetDetail per limb, a leap direction, a next
 * AnimatorAction and an up angle sit alongside them without tooltips.
 */
using UnityEngine;

public class ClimbLeapBehavior : FSMBehavior
{
	[Tooltip("Curves ID we want to apply to first hand effector leap to another place while climbing")]
	public string firstHandCurveID;
	[Tooltip("Curves ID we want to apply to second hand effector leap to another place while climbing")]
	public string secondHandCurveID;
	[Tooltip("Curves ID we want to apply to first foot effector leap to another place while climbing")]
	public string firstFootCurveID;
	[Tooltip("Curves ID we want to apply to second foot effector leap to another place while climbing")]
	public string secondFootCurveID;
	[Tooltip("Curves ID we want to apply to left hand effector climb leap to pull up")]
	public string toPullUpLeftHandCurveID;
	[Tooltip("Curves ID we want to apply to right hand effector climb leap to pull up")]
	public string toPullUpRightHandCurveID;
	[Tooltip("Curves ID we want to apply to left foot effector climb leap to pull up")]
	public string toPullUpLeftFootCurveID;
	[Tooltip("Curves ID we want to apply to right foot effector climb leap to pull up")]
	public string toPullUpRightFootCurveID;
	[Tooltip("animator parameter for ClimbLeapAngle int")]
	public AnimatorParameter animParameterClimbLeapAngle;
	/// <summary>
	/// This defaults to 0, and no angle is smaller than 0, so it needs a positive inspector value
	/// before the case its tooltip describes can occur.
	/// </summary>
	[Tooltip("When the angle between leap direction and up is smaller than this, we will use leap up animation")]
	public float leapUpAngle;
	public PoolNames.MasterAudioSound climbJumpSound;
	public float _staminaUse;
	public Vector2 _leapDirection;
	public AnimatorAction _nextAction;
	/// <summary>
	/// Targets are keyed left/right while the leap curves are keyed first/second, so these
	/// declarations do not fix how the two sets map to each other.
	/// </summary>
	public EffectorAction.TargetDetail _leftHandTarget;
	public EffectorAction.TargetDetail _rightHandTarget;
	public EffectorAction.TargetDetail _leftFootTarget;
	public EffectorAction.TargetDetail _rightFootTarget;
	public EffectorCurve _firstHandCurve = new EffectorCurve();
	public EffectorCurve _secondHandCurve = new EffectorCurve();
	public EffectorCurve _firstFootCurve = new EffectorCurve();
	public EffectorCurve _secondFootCurve = new EffectorCurve();
	public EffectorCurve _toPullUpLeftHandCurve = new EffectorCurve();
	public EffectorCurve _toPullUpRightHandCurve = new EffectorCurve();
	public EffectorCurve _toPullUpLeftFootCurve = new EffectorCurve();
	public EffectorCurve _toPullUpRightFootCurve = new EffectorCurve();
	public Player _player;
	public float _upAngle;
}

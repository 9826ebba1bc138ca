/*
 * Declares the settings of a crouch-to-climb transition that derives from FSMBehavior, with no
 * methods. Per-limb curve IDs map to four pre-allocated EffectorCurve fields, alongside four
 * TargetDetail fields. Reach offsets, reach distances, a pendulum threshold, tilt, rotation speed
 * and a release-ignore window are tunable. SlopeResult bundles a slope direction, body rotation,
 * turn flag and sort value into one value type.
 */
using UnityEngine;

public class CrouchToClimbBehavior : FSMBehavior
{
	/// <summary>
	/// As a struct it is copied on assignment. Its default bodyRotation is the all-zero quaternion,
	/// not Quaternion.identity, so an unfilled result holds no usable rotation.
	/// </summary>
	public struct SlopeResult
	{
		public SlopeDirection slopeDirection;
		public Quaternion bodyRotation;
		public bool turnRight;
		public float sortDegree;
	}

	[Tooltip("Curves ID we want to apply to left hand effector from crouch to climb")]
	public string leftHandCurveID;
	[Tooltip("Curves ID we want to apply to right hand effector from crouch to climb")]
	public string rightHandCurveID;
	[Tooltip("Curves ID we want to apply to left foot effector from crouch to climb")]
	public string leftFootCurveID;
	[Tooltip("Curves ID we want to apply to right foot effector from crouch to climb")]
	public string rightFootCurveID;
	/// <summary>
	/// These hand offsets default to z -3.5, closer than the -5 defaults in ClimbBehavior. The two
	/// sets are independent fields and changing one does not change the other.
	/// </summary>
	[Tooltip("The left hand original offset from character transform position in character space for climbing. Negative z means the character can reach behind.")]
	public Vector3 climbLeftHandOriginal = new Vector3(0f, 0f, -3.5f);
	[Tooltip("The right hand original offset from character transform position in character space for climbing. Negative z means the character can reach behind.")]
	public Vector3 climbRightHandOriginal = new Vector3(0f, 0f, -3.5f);
	[Tooltip("The left foot original offset from character transform position in character space for climbing. Negative z means the character can reach behind.")]
	public Vector3 climbLeftFootOriginal = new Vector3(0f, 0f, -3f);
	[Tooltip("The right foot original offset from character transform position in character space for climbing. Negative z means the character can reach behind.")]
	public Vector3 climbRightFootOriginal = new Vector3(0f, 0f, -3f);
	[Tooltip("How far the hand will reach on the ground")]
	public float handOnGroundDistance = 0.75f;
	public float footReachDistance = 3f;
	[Tooltip("When we reach forward and climb if the angle between player up and world up is more than this, then she will pendulum/swing instead just climb")]
	public float reachToPendulumDegree = 20f;
	public float tiltForward = 30f;
	/// <summary>
	/// At the default of 1080 degrees per second, a half turn of 180 degrees takes 1/6 of a second,
	/// about 0.17 s.
	/// </summary>
	[Tooltip("How fast player rotate from current to climb in degree per second")]
	public float rotationSpeed = 1080f;
	[Tooltip("The small amount of time we want to ignore climb release after just finish CrouchToClimb and climb. So we don't accidentlly release")]
	public float ignoreReleaseClimb = 0.1f;
	public EffectorAction.TargetDetail _leftHandTarget;
	public EffectorAction.TargetDetail _rightHandTarget;
	public EffectorAction.TargetDetail _leftFootTarget;
	public EffectorAction.TargetDetail _rightFootTarget;
	public Player _player;
	public EffectorCurve _leftHandCurve = new EffectorCurve();
	public EffectorCurve _rightHandCurve = new EffectorCurve();
	public EffectorCurve _leftFootCurve = new EffectorCurve();
	public EffectorCurve _rightFootCurve = new EffectorCurve();
}

/*
 * Declares the inspector settings and working fields of a climbing state that derives from
 * FSMBehavior; it has no methods, so every value is read and written by code elsewhere. Tooltip
 * attributes mark the tunable values: a reach offset per limb, over-reach limits, slope and
 * auto-rotation angles, animator parameters and grunt counts. Each curve ID string has a matching
 * EffectorCurve field for the same role, covering the up, down, shimmy, over-reach and pull-switch
 * cases. Fields with no tooltip hold working values such as counters, countdowns and references to
 * other behaviors.
 */
using UnityEngine;

public class ClimbBehavior : FSMBehavior
{
	/// <summary>
	/// None is the first member, so a default-initialized OverReach value is None.
	/// </summary>
	public enum OverReach
	{
		None,
		Left,
		Right,
		HardLeft,
		HardRight
	}
	/// <summary>
	/// Being const, it is shared by all instances and, unlike the fields below, cannot be tuned per
	/// instance in the inspector.
	/// </summary>
	public const float OverReachTime = 0.1f;
	[Tooltip("The distance for the character to jump to climb")]
	public float m_JumpClimbDistance = 0.5f;
	[Tooltip("The distance for the character to jump up to climb")]
	public float m_JumpUp = 0.5f;
	[Tooltip("The climb leap distance")]
	public float climbLeapDistance = 3f;
	[Tooltip("We will delay the first climb a little bit")]
	public float m_DelayInitAction = 0.5f;
	[Tooltip("The left hand original offset from character transform position in character space for climbing. Negative z means the character can reach behind.")]
	public Vector3 m_ClimbLeftHandOriginal = new Vector3(0f, 0f, -5f);
	[Tooltip("The right hand original offset from character transform position in character space for climbing. Negative z means the character can reach behind.")]
	public Vector3 m_ClimbRightHandOriginal = new Vector3(0f, 0f, -5f);
	[Tooltip("The left foot original offset from character transform position in character space for climbing. Negative z means the character can reach behind.")]
	public Vector3 m_ClimbLeftFootOriginal = new Vector3(0f, 0f, -3f);
	[Tooltip("The right foot original offset from character transform position in character space for climbing. Negative z means the character can reach behind.")]
	public Vector3 m_ClimbRightFootOriginal = new Vector3(0f, 0f, -3f);
	[Tooltip("We want to check the limb is over reaching or not. If is over reach, it will automatic put it back to original position")]
	public bool checkOverReach = true;
	[Tooltip("When the limb is farther than this, then it will auto try to go back to default location")]
	public float overReachLimit = 4.1f;
	[Tooltip("The hard limit for the over reach. If this reach then we don't count down and just adjust the limb")]
	public float overReachHardLimit = 8.1f;
	[Tooltip("Curves ID we want to apply to first hand effector while climbing up to different position")]
	public string upFirstHandCurveID;
	[Tooltip("Curves ID we want to apply to second hand effector while climbing up to different position")]
	public string upSecondHandCurveID;
	[Tooltip("Curves ID we want to apply to first foot effector while climbing up to different position")]
	public string upFirstFootCurveID;
	[Tooltip("Curves ID we want to apply to second foot effector while climbing up to different position")]
	public string upSecondFootCurveID;
	[Tooltip("Curves ID we want to apply to transform effector while climbing up to different position")]
	public string upTransformCurveID;
	[Tooltip("Curves ID we want to apply to first hand effector while climbing down to different position")]
	public string downFirstHandCurveID;
	[Tooltip("Curves ID we want to apply to second hand effector while climbing down to different position")]
	public string downSecondHandCurveID;
	[Tooltip("Curves ID we want to apply to first foot effector while climbing down to different position")]
	public string downFirstFootCurveID;
	[Tooltip("Curves ID we want to apply to second foot effector while climbing down to different position")]
	public string downSecondFootCurveID;
	[Tooltip("Curves ID we want to apply to transform effector while climbing down to different position")]
	public string downTransformCurveID;
	/// <summary>
	/// The shimmy, over-reach and pull-switch curve IDs have no tooltip. Each pairs with the
	/// EffectorCurve field of the same role further down.
	/// </summary>
	public string m_ShimmyFirstHandCurveID;
	public string m_ShimmySecondHandCurveID;
	public string m_ShimmyFirstFootCurveID;
	public string m_ShimmySecondFootCurveID;
	public string shimmyTransformCurveID;
	public string overReachHandCurveID;
	public string overReachFootCurveID;
	public string transformToPullSwitchCurveID;
	[Tooltip("The climb distance, bigger mean the limb will try to reach farther")]
	public float climbDistance = 0.3f;
	[Tooltip("All limb able to reach distance from character transform position in forward/z axis.")]
	public float climbForwardReach = 3.9f;
	[Tooltip("The body position to the center of both foot position")]
	public float m_ClimbBodyToFeetZOffset = -2.5f;
	[Tooltip("The minimum slope angle to climb between body back(ground) normal and world up")]
	public float minSlopeToClimb = 5f;
	[Tooltip("Apply this offset curve in character Y axis when try to pull up failed.")]
	public AnimationCurve m_PullUpFailedYOffset;
	/// <summary>
	/// Min and max bound a range, 25 to 27.5 degrees by default, so min should stay at or below
	/// max.
	/// </summary>
	[Tooltip("How min degree the body try to point up every time we climb")]
	public float autoRotateUpMin = 25f;
	[Tooltip("How max degree the body try to point up every time we climb")]
	public float autoRotateUpMax = 27.5f;
	[Tooltip("How manu steps for current body to straight up when climbing")]
	public float autoRotateUpStep = 5f;
	[Tooltip("When the player face up less than this degree we will NOT do automatic rotation to point up")]
	public float autoRotateSurfaceMin = 35f;
	[Tooltip("When the player face down bigger than this degree we will NOT do automatic rotation to point up")]
	public float autoRotateSurfaceMax = 120f;
	/// <summary>
	/// The tooltips require this to exceed autoRotateSurfaceMin and repositionSurfaceMax to stay
	/// below autoRotateSurfaceMax. The defaults meet both: 45 &gt; 35 and 105 &lt; 120.
	/// </summary>
	[Tooltip("When the player face up less than this degree we will NOT do swing reposition. This value has to biiger than autoRotateSurfaceMin")]
	public float repositionSurfaceMin = 45f;
	[Tooltip("When the player face down bigger than this degree we will NOT do swing reposition. This value has to less than autoRotateSurfaceMax")]
	public float repositionSurfaceMax = 105f;
	[Tooltip("When the player body point up less than this degree we will NOT do swing reposition. Bigger value means the player need to tilt more in order to trigger reposition.")]
	public float repositionTiltThreshold = 37.5f;
	[Tooltip("animator parameter for ClimbUpLeftReach trigger")]
	public AnimatorParameter animParameterClimbUpLeftReach;
	[Tooltip("animator parameter for ClimbUpRightReach trigger")]
	public AnimatorParameter animParameterClimbUpRightReach;
	[Tooltip("animator parameter for ClimbDownLeftReach trigger")]
	public AnimatorParameter animParameterClimbDownLeftReach;
	[Tooltip("animator parameter for ClimbDownRightReach trigger")]
	public AnimatorParameter animParameterClimbDownRightReach;
	[Tooltip("animator parameter for ClimbShimmyLeft trigger")]
	public AnimatorParameter animParameterClimbShimmyLeft;
	[Tooltip("animator parameter for ClimbShimmyRight trigger")]
	public AnimatorParameter animParameterClimbShimmyRight;
	[Tooltip("animator parameter for Climb Angle")]
	public AnimatorParameter animParameterClimbAngle;
	[Header("Sounds")]
	public PoolNames.MasterAudioSound climbGrunt;
	/// <summary>
	/// Min and max share one tooltip and bound a count of sounds between grunts. Both are ints that
	/// default to 0 until set.
	/// </summary>
	[Tooltip("How many grab and kick sounds should play inbetween each grunt.")]
	public int climbGruntFrequencyMin;
	[Tooltip("How many grab and kick sounds should play inbetween each grunt.")]
	public int climbGruntFrequencyMax;
	public int _climbGruntFrequency;
	public int _currentClimbGruntCount;
	public LedgeHangBehavior m_ledgeHangBehavior;
	public PullUpBehavior _pullUpBehavior;
	public float m_pullUpFailedLength;
	public float m_pullUpFailedTime;
	public Player m_player;
	/// <summary>
	/// Each curve is allocated in a field initializer, so every instance starts with its own
	/// non-null EffectorCurve objects and none are shared between behaviors.
	/// </summary>
	public EffectorCurve _upFirstHandCurve = new EffectorCurve();
	public EffectorCurve _upSecondHandCurve = new EffectorCurve();
	public EffectorCurve _upFirstFootCurve = new EffectorCurve();
	public EffectorCurve _upSecondFootCurve = new EffectorCurve();
	public EffectorCurve _upTransformCurve = new EffectorCurve();
	public EffectorCurve _downFirstHandCurve = new EffectorCurve();
	public EffectorCurve _downSecondHandCurve = new EffectorCurve();
	public EffectorCurve _downFirstFootCurve = new EffectorCurve();
	public EffectorCurve _downSecondFootCurve = new EffectorCurve();
	public EffectorCurve _downTransformCurve = new EffectorCurve();
	public EffectorCurve m_shimmyFirstHandCurve = new EffectorCurve();
	public EffectorCurve m_shimmySecondHandCurve = new EffectorCurve();
	public EffectorCurve m_shimmyFirstFootCurve = new EffectorCurve();
	public EffectorCurve m_shimmySecondFootCurve = new EffectorCurve();
	public EffectorCurve _shimmyTransformCurve = new EffectorCurve();
	public EffectorCurve _overReachHandCurve = new EffectorCurve();
	public EffectorCurve _overReachFootCurve = new EffectorCurve();
	public EffectorCurve _transformToPullSwitchCurve = new EffectorCurve();
	/// <summary>
	/// This differs from the tooltipped m_DelayInitAction only in the case of one letter; they are
	/// two separate fields.
	/// </summary>
	public float m_delayInitAction;
	public float m_shiftThreshold = 0.3f;
	public float _forceSameSide;
	public bool _needMoveRightHand;
	public float _overReachCountDown;
	public UIManager _uiManager;
	/// <summary>
	/// The six angles come in sign pairs of growing size: -120/120, -165/165, -180/180. -180 and
	/// 180 describe the same rotation about one axis.
	/// </summary>
	public float[] _climbAroundTryAngle = new float[6]
	{
		-120f,
		120f,
		-165f,
		165f,
		-180f,
		180f
	};
	/// <summary>
	/// This evaluates to about 0.0333, so 30 applications of it add up to 1.
	/// </summary>
	public float _staminaBurn = 1f / 30f;
	public PullSwitchBehavior.PullSwitchAction _pullSwitchAction;
	public bool _tryPullUp;
}

/*
 * Drives the crouch-to-pendulum animator state for a Player. Init creates three
 * AnimCurveCollect-backed EffectorCurves on this GameObject, and FSMStyleEnter binds each one to
 * the animator with its curve ID before anything reads its tagValue. Each update damps the
 * player's target velocity by the transform curve, pushes the hand targets set through the
 * write-only properties into the player, and gives the hands full position weight while zeroing
 * the feet. InvertLerpRotation turns the three curve values into invert weights on every effector
 * poser. Exit unlocks the hands, clears their targets and starts a short window in which climb
 * release is ignored.
 */
using Kit;
using UnityEngine;

public class CrouchToPendulumBehavior : FSMBehavior
{
    [Tooltip("Curves ID we want to apply to left hand effector from crouch to climb")]
    public string leftHandCurveID;
    [Tooltip("Curves ID we want to apply to right hand effector from crouch to climb")]
    public string rightHandCurveID;
    /// <summary>
    /// Curve whose tagValue damps target velocity in FSMStyleUpdate and sets the position and
    /// rotation invert weights in InvertLerpRotation.
    /// </summary>
    public string transformCurveID;
    [Tooltip("The left hand original offset from character transform position in character space for climbing. Negative z means the character can reach behind.")]
    public Vector3 climbLeftHandOriginal;
    [Tooltip("The right hand original offset from character transform position in character space for climbing. Negative z means the character can reach behind.")]
    public Vector3 climbRightHandOriginal;
    [Tooltip("The small amount of time we want to ignore climb release after just finish CrouchToPendulum. So we don't accidentlly release")]
    public float ignoreReleaseClimb;

    /// <summary>
    /// Write-only. The stored target reaches the player only in FSMStyleUpdate, so a value set
    /// mid-state takes effect on the next update.
    /// </summary>
    public EffectorAction.TargetDetail LeftHandTarget
    {
        set => _leftHandTarget = value;
    }

    public EffectorAction.TargetDetail RightHandTarget
    {
        set => _rightHandTarget = value;
    }

    public EffectorAction.TargetDetail _leftHandTarget;
    public EffectorAction.TargetDetail _rightHandTarget;
    public Player _player;
    public EffectorCurve _leftHandCurve;
    public EffectorCurve _rightHandCurve;
    public EffectorCurve _transformCurve;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);

        // The `as` cast leaves _player null for a non-Player character, and every later method
        // dereferences it, so this behavior requires a Player.
        _player = inCharacter as Player;

        // Each call adds a fresh AnimCurveCollect component, so Init is expected to run once per
        // behavior instance.
        _leftHandCurve = new EffectorCurve(gameObject.AddComponent<AnimCurveCollect>(), leftHandCurveID);
        _rightHandCurve = new EffectorCurve(gameObject.AddComponent<AnimCurveCollect>(), rightHandCurveID);
        _transformCurve = new EffectorCurve(gameObject.AddComponent<AnimCurveCollect>(), transformCurveID);
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Curves are rebound on every entry because the animator is only supplied here.
        _leftHandCurve.animCurveCollect.Setup(animator, leftHandCurveID);
        _rightHandCurve.animCurveCollect.Setup(animator, rightHandCurveID);
        _transformCurve.animCurveCollect.Setup(animator, transformCurveID);
        
        _player.SetIgnoreAndLockHandEffector();

        _player.layoutDetail.enableHeadEffectorGroup = true;
        _player.layoutDetail.enableHeadDirectionWeight = false;

        // Uses the same value GlideBehavior passes when the player starts off the ground.
        // FSMStyleUpdate also zeroes both foot weights on every frame.
        _player.SetIgnoreFootEffector(1000f);

        // Stamps the entry frame. FSMStyleUpdate uses it to lerp from crouchPendulumVelocity,
        // rather than the current target velocity, for the first few frames.
        _player.crouchPendulumFrameCount = Time.frameCount;
    }

    /// <summary>
    /// The lerp rotation function we use for misc setting because we are lerping between like three lerp.
    /// From animation -> climb target, climb target -> idle target. doing them all at onces when reaching
    /// pendulum will be complicated but doing these gradually is the best option.
    /// </summary>
    public bool InvertLerpRotation()
    {
        // InverseLerp(0.7, 0) maps a tag of 0.7 or more to 0 and a tag of 0 to 1. The result is
        // cubed and then inverted. For example, tag 0.35 gives 0.5, then 0.125, so the ratio is
        // 0.875. Tag 0 gives a ratio of 0, and any tag of 0.7 or more gives a full 1.
        var leftHandInvertRatio = 1f - Mathf.Pow(Mathf.InverseLerp(0.7f, 0f, _leftHandCurve.animCurveCollect.tagValue), 3);
        var rightHandInvertRatio = 1f - Mathf.Pow(Mathf.InverseLerp(0.7f, 0f, _rightHandCurve.animCurveCollect.tagValue), 3);
        // This equals 1 minus the tag, clamped. Tag 0.25 gives 0.75, and a tag near 1 gives nearly
        // 0 until the override below applies.
        var transformRatio = Mathf.InverseLerp(1f, 0f, _transformCurve.animCurveCollect.tagValue);

        // A layer-0 normalizedTime above 1 means the current state has played past its end. This
        // value is also the method's return value.
        var normalized = _player.m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f;

        // Once the state is past its end and a curve is at 0.99 or more, its ratio is forced to 1.
        // For the transform ratio this turns the near-zero 1 minus 0.99 into full weight.
        if (normalized && _leftHandCurve.animCurveCollect.tagValue >= 0.99f) leftHandInvertRatio = 1f;
        if (normalized && _rightHandCurve.animCurveCollect.tagValue >= 0.99f) rightHandInvertRatio = 1f;
        if (normalized && _transformCurve.animCurveCollect.tagValue >= 0.99f) transformRatio = 1f;

        // Every poser gets the transform ratio for its position and rotation invert weights. Only
        // the hand posers get a curve-specific invertWeight.
        foreach (var effectorPoser in _player.effectorPosers)
        {
            switch (effectorPoser.effectorTarget)
            {
                case AvatarIKGoal.LeftHand:
                    effectorPoser.invertWeight = leftHandInvertRatio;
                    break;
                case AvatarIKGoal.RightHand:
                    effectorPoser.invertWeight = rightHandInvertRatio;
                    break;
                default:
                    // Default we don't want influnce of the invert so set it to 1
                    effectorPoser.invertWeight = 1f;
                    break;
            }

            effectorPoser.invertPosWeight = transformRatio;
            effectorPoser.invertRotWeight = transformRatio;
        }

        return normalized;
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var currentFrameCount = Time.frameCount;

        // The stamp is cleared once 4 frames have passed. For example, entering on frame 100 uses
        // the stored velocity for updates on frames 100 to 103, and on frame 104 the stamp is set
        // to 0.
        if (_player.crouchPendulumFrameCount >= 0 && currentFrameCount - _player.crouchPendulumFrameCount >= 4)
        {
            _player.crouchPendulumFrameCount = 0;
        }

        var transformAnimCurvesValue = _transformCurve.animCurveCollect.tagValue;

        if (_player.crouchPendulumFrameCount > 0)
        {
            // Lerp clamps t to the range 0 to 1. A tag of 1 keeps the full crouchPendulumVelocity,
            // a tag of 0 gives zero, and a tag of 0.75 gives 25% of it.
            _player.targetVelocity = Vector3.Lerp(_player.crouchPendulumVelocity, Vector3.zero, 1 - transformAnimCurvesValue);
        }
        else
        {
            // Lerps from the current target velocity, so the decay compounds each frame. A steady
            // tag of 0.5 halves the velocity on every update.
            _player.targetVelocity = Vector3.Lerp(_player.targetVelocity, Vector3.zero, 1 - transformAnimCurvesValue);
        }

        // Reapplied every update, so the player's hand targets follow whatever was last set
        // through LeftHandTarget and RightHandTarget.
        _player.LeftHandTargetDetail = _leftHandTarget;
        _player.rightHandTargetDetail = _rightHandTarget;

        foreach (var effectorPoser in _player.effectorPosers)
        {
            switch (effectorPoser.effectorTarget)
            {
                // Hands follow only the target position, and their rotation stays animated. The
                // feet are fully off. Other goals are left untouched because there is no default
                // case.
                case AvatarIKGoal.LeftHand:
                {
                    effectorPoser.positionWeight = 1f;
                    effectorPoser.rotationWeight = 0f;
                    break;
                }
                case AvatarIKGoal.RightHand:
                {
                    effectorPoser.positionWeight = 1f;
                    effectorPoser.rotationWeight = 0f;
                    break;
                }
                case AvatarIKGoal.LeftFoot:
                    effectorPoser.positionWeight = 0f;
                    effectorPoser.rotationWeight = 0f;
                    break;
                case AvatarIKGoal.RightFoot:
                    effectorPoser.positionWeight = 0f;
                    effectorPoser.rotationWeight = 0f;
                    break;
            }
        }
    }

    public override void FSMStyleExit()
    {
        // Reverses only the hand lock and the hand targets from Enter. The head-effector and
        // foot-ignore settings are not reset here.
        _player.SetIgnoreAndLockHandEffector(false, false);

        _player.LeftHandTargetDetail = new EffectorAction.TargetDetail();
        _player.rightHandTargetDetail = new EffectorAction.TargetDetail();

        // The small amount of time we want to ignore climb release after just finish CrouchToPendulum
        _player.ignoreReleaseClimb = ignoreReleaseClimb;
    }
}

/*
 * Runs the leap from the ground onto a climb surface. Hand and foot targets arrive from outside
 * through setter-only properties. Entry binds four animation-curve readers to the animator, plays
 * the leap sound, locks hand effectors, turns off the head effectors and hands the two hand
 * targets to the player. Each update drives all four limbs' IK position weights from the left-hand
 * curve and zeroes rotation. Exit unlocks, re-enables the head effector group, clears all four
 * limb targets and passes the release grace time to the player.
 */
using UnityEngine;
using Kit;

public class GroundLeapBehavior : FSMBehavior
{
    [Tooltip("Curves ID we want to apply to left hand effector from ground leap to climb")]
    public string m_LeftHandCurveID;
    [Tooltip("Curves ID we want to apply to right hand effector from ground leap to climb")]
    public string m_RightHandCurveID;
    [Tooltip("Curves ID we want to apply to left foot effector from ground leap to climb")]
    public string m_LeftFootCurveID;
    [Tooltip("Curves ID we want to apply to right foot effector from ground leap to climb")]
    public string m_RightFootCurveID;

    [Tooltip("The small amount of time we want to ignore climb release after just finish GroundLeap and climb. So we don't accidentlly release")]
    public float ignoreReleaseClimb;

    public PoolNames.MasterAudioSound groundLeapSound;

    /// <summary>
    /// Setter-only properties: targets must be assigned before entry, because FSMStyleEnter copies
    /// the hand targets immediately.
    /// </summary>
    public EffectorAction.TargetDetail LeftHandTarget
    {
        set => _leftHandTarget = value;
    }

    public EffectorAction.TargetDetail RightHandTarget
    {
        set => _rightHandTarget = value;
    }

    public EffectorAction.TargetDetail LeftFootTarget
    {
        set => _leftFootTarget = value;
    }

    public EffectorAction.TargetDetail RightFootTarget
    {
        set => _rightFootTarget = value;
    }

    public EffectorAction.TargetDetail _leftHandTarget;
    public EffectorAction.TargetDetail _rightHandTarget;
    public EffectorAction.TargetDetail _leftFootTarget;
    public EffectorAction.TargetDetail _rightFootTarget;
    public Player m_player;
    public ClimbBehavior m_climbBehavior;
    public EffectorCurve m_leftHandCurve;
    public EffectorCurve m_rightHandCurve;
    public EffectorCurve m_leftFootCurve;
    public EffectorCurve m_rightFootCurve;

    public float _handPositionWeight;
    public float _handRotationWeight;
    public float _footPositionWeight;
    public float _footRotationWeight;
    public float HandPositionWeight => _handPositionWeight;
    public float HandRotationWeight => _handRotationWeight;
    public float FootPositionWeight => _footPositionWeight;
    public float FootRotationWeight => _footRotationWeight;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);

        m_player = inCharacter as Player;

        // Each Init call adds one AnimCurveCollect component per limb to this GameObject.
        m_leftHandCurve = new EffectorCurve(gameObject.AddComponent<AnimCurveCollect>(), m_LeftHandCurveID);
        m_rightHandCurve = new EffectorCurve(gameObject.AddComponent<AnimCurveCollect>(), m_RightHandCurveID);
        m_leftFootCurve = new EffectorCurve(gameObject.AddComponent<AnimCurveCollect>(), m_LeftFootCurveID);
        m_rightFootCurve = new EffectorCurve(gameObject.AddComponent<AnimCurveCollect>(), m_RightFootCurveID);

        m_climbBehavior = m_player.climbBehavior;
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        MASTER_AUDIO_BRIDGE.instance.PlaySound(groundLeapSound);

        // The curve readers are rebound to the current animator on every entry.
        m_leftHandCurve.animCurveCollect.Setup(animator, m_LeftHandCurveID);
        m_rightHandCurve.animCurveCollect.Setup(animator, m_RightHandCurveID);
        m_leftFootCurve.animCurveCollect.Setup(animator, m_LeftFootCurveID);
        m_rightFootCurve.animCurveCollect.Setup(animator, m_RightFootCurveID);

        m_player.SetIgnoreAndLockHandEffector();

        m_player.layoutDetail.enableHeadEffectorGroup = false;
        m_player.layoutDetail.enableHeadDirectionWeight = false;

        // Only the hand targets are given to the player here; the foot targets are stored but not
        // passed on in this state.
        m_player.LeftHandTargetDetail = _leftHandTarget;
        m_player.rightHandTargetDetail = _rightHandTarget;
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Only the left-hand curve is read, and it drives every limb. For example, a value of 0.8
        // gives a position weight of 1 - 0.512 = 0.488.
        var AnimCurvesValue = m_leftHandCurve.animCurveCollect.tagValue;

        foreach (var effectorPoser in m_player.effectorPosers)
        {
            switch (effectorPoser.effectorTarget)
            {
                case AvatarIKGoal.LeftHand:
                    effectorPoser.positionWeight = 1 - Mathf.Pow(AnimCurvesValue, 3);
                    effectorPoser.rotationWeight = 0f;
                    break;
                case AvatarIKGoal.RightHand:
                    effectorPoser.positionWeight = 1 - Mathf.Pow(AnimCurvesValue, 3);
                    effectorPoser.rotationWeight = 0f;
                    break;
                case AvatarIKGoal.LeftFoot:
                    effectorPoser.positionWeight = 1 - Mathf.Pow(AnimCurvesValue, 3);
                    effectorPoser.rotationWeight = 0f;
                    break;
                case AvatarIKGoal.RightFoot:
                    effectorPoser.positionWeight = 1 - Mathf.Pow(AnimCurvesValue, 3);
                    effectorPoser.rotationWeight = 0f;
                    break;
            }
        }
    }
    public override void FSMStyleExit()
    {
        m_player.SetIgnoreAndLockHandEffector(false, false);

        m_player.layoutDetail.enableHeadEffectorGroup = true;
        m_player.layoutDetail.enableHeadDirectionWeight = false;

        // All four limb targets are cleared so the next state does not inherit them.
        m_player.LeftHandTargetDetail = new EffectorAction.TargetDetail();
        m_player.rightHandTargetDetail = new EffectorAction.TargetDetail();
        m_player.LeftFootTargetDetail = new EffectorAction.TargetDetail();
        m_player.rightFootTargetDetail = new EffectorAction.TargetDetail();

        // The grace time against releasing the climb is copied to the player when the leap ends.
        m_player.ignoreReleaseClimb = ignoreReleaseClimb;
    }
}

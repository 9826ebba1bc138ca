/*
 * Plays the attach phase of a hook shot. Like GroundLeapBehavior, it binds four animation-curve
 * readers on entry, locks hand effectors and turns off head effectors. It pushes each limb's
 * stored target to the player inside the per-frame IK loop rather than once on entry. Position
 * weights for all four limbs follow the cube of the left-hand curve, with rotation weights set to
 * zero.
 */
using Kit;
using UnityEngine;

public class HookShotAttachBehavior : FSMBehavior
{
    [Tooltip("Curves ID we want to apply to left hand effector from ground leap to climb")]
    public string m_LeftHandCurveID;
    [Tooltip("Curves ID we want to apply to right hand effector from ground leap to climb")]
    public string m_RightHandCurveID;
    [Tooltip("Curves ID we want to apply to left foot effector from ground leap to climb")]
    public string m_LeftFootCurveID;
    [Tooltip("Curves ID we want to apply to right foot effector from ground leap to climb")]
    public string m_RightFootCurveID;

    /// <summary>
    /// Setter-only properties; the per-frame loop copies whatever value they hold at that moment to
    /// the player.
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
    public EffectorCurve m_leftHandCurve;
    public EffectorCurve m_rightHandCurve;
    public EffectorCurve m_leftFootCurve;
    public EffectorCurve m_rightFootCurve;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);

        m_player = inCharacter as Player;

        // Each Init call adds one AnimCurveCollect component per limb to this GameObject.
        m_leftHandCurve = new EffectorCurve(gameObject.AddComponent<AnimCurveCollect>(), m_LeftHandCurveID);
        m_rightHandCurve = new EffectorCurve(gameObject.AddComponent<AnimCurveCollect>(), m_RightHandCurveID);
        m_leftFootCurve = new EffectorCurve(gameObject.AddComponent<AnimCurveCollect>(), m_LeftFootCurveID);
        m_rightFootCurve = new EffectorCurve(gameObject.AddComponent<AnimCurveCollect>(), m_RightFootCurveID);
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The curve readers are rebound to the current animator on every entry.
        m_leftHandCurve.animCurveCollect.Setup(animator, m_LeftHandCurveID);
        m_rightHandCurve.animCurveCollect.Setup(animator, m_RightHandCurveID);
        m_leftFootCurve.animCurveCollect.Setup(animator, m_LeftFootCurveID);
        m_rightFootCurve.animCurveCollect.Setup(animator, m_RightFootCurveID);

        m_player.SetIgnoreAndLockHandEffector();

        m_player.layoutDetail.enableHeadEffectorGroup = false;
        m_player.layoutDetail.enableHeadDirectionWeight = false;
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Only the left-hand curve is read. For example, a value of 0.5 gives a position weight of
        // 1 - 0.125 = 0.875 for every limb.
        var AnimCurvesValue = m_leftHandCurve.animCurveCollect.tagValue;

        foreach (var effectorPoser in m_player.effectorPosers)
        {
            switch (effectorPoser.effectorTarget)
            {
                case AvatarIKGoal.LeftHand:
                    effectorPoser.positionWeight = 1 - Mathf.Pow(AnimCurvesValue, 3);
                    effectorPoser.rotationWeight = 0;

                    // A limb's target reaches the player only if the player has an effector poser
                    // for that limb.
                    m_player.LeftHandTargetDetail = _leftHandTarget;
                    break;
                case AvatarIKGoal.RightHand:
                    effectorPoser.positionWeight = 1 - Mathf.Pow(AnimCurvesValue, 3);
                    effectorPoser.rotationWeight = 0;
                    m_player.rightHandTargetDetail = _rightHandTarget;
                    break;
                case AvatarIKGoal.LeftFoot:
                    effectorPoser.positionWeight = 1 - Mathf.Pow(AnimCurvesValue, 3);
                    effectorPoser.rotationWeight = 0;
                    m_player.LeftFootTargetDetail = _leftFootTarget;
                    break;
                case AvatarIKGoal.RightFoot:
                    effectorPoser.positionWeight = 1 - Mathf.Pow(AnimCurvesValue, 3);
                    effectorPoser.rotationWeight = 0;
                    m_player.rightFootTargetDetail = _rightFootTarget;
                    break;
            }
        }
    }
}

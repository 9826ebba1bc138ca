/*
 * Plays a push action and, for AI-controlled players only, hands the body to the ragdoll partway
 * through. Each update before the ragdoll starts asks the action looked up on entry whether its
 * start time has been reached.
 */
using TalneRex;
using RootMotion.FinalIK;
using UnityEngine;

public class PushFlyBehavior : FSMBehavior
{
    [Range(0, 1f)]
    public float puppetStartTime;

    public AnimatorAction currentAction;

    public Player _player;

    public bool _puppetStarted;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);
        _player = (Player)inCharacter;
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _puppetStarted = false;
        // Indexes the shared lookup by the animator's current action integer, so that integer must
        // already hold a key present in HashToAction.
        currentAction = AnimatorGenericAction.HashToAction[animator.GetInteger(AnimatorGenericAction.KeyActionInteger)];

        _player.SetAnimatorInfo(Player.AnimatorInfo.Addictive);
        _player.extendedTimeScaleCharacter = true;
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_puppetStarted)
        {
            return;
        }

        // do startup first, and start ragdoll some time later
        if (currentAction.IsStartRagdollTime(stateInfo.normalizedTime, puppetStartTime) && _player.isAI)
        {
            _puppetStarted = true;

            var hand = _player.ragdollController;
            hand.SetActiveRagdoll(true);

            hand.hipAnimator.LerpMappingWeightToOne = true;
            var root = currentAction.boneMappings[0];
            // Index zero of boneMappings is used as the root mapping and its weight is set to 0,
            // so the action needs at least one mapping.
            hand.hipAnimator.SetMappingWeight(root.animator, root.ragdollJoint, 0f);

            if (currentAction.ragdollFourcible != null)
            {
                currentAction.ragdollFourcible.BringPuppetBackFromMidAir(_player.puppetMaster, true, false);
            }
        }
    }

    public override void FSMStyleExit()
    {
        _player.ResetAdditiveStateInfo();

        _player.extendedTimeScaleCharacter = false;
    }
}

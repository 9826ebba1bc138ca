/*
 * Applies the animator's per-frame root translation to the player singleton's locomotion. It uses
 * a destination-locked path when that lock is set, otherwise plain root-motion movement while
 * normalized time is below 1.
 */
using UnityEngine;

public class RootMotionBehavior : BaseBehavior
{
    [Tooltip("Do we want to use root motion to move/translate?")]
    public bool rootMotionMove;

    [Tooltip("Do we want to use root motion to turn/rotate")]
    public bool rootMotionTurn;

    [Tooltip("Do we want to apply root motion while this state is transitioning out?")]
    public bool rootMotionTransistioningOut;

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // if destination locked, follow root motion through the locked destination
        if (Player.Instance.locomotion.ignoreRootMotionDestinationLocked)
        {
            Player.Instance.locomotion.ApplyDestinationLockedRootMotion(animator.deltaPosition);
        }
        else if (stateInfo.normalizedTime < 1)
        {
            Player.Instance.locomotion.MoveWithRootMotion(animator.deltaPosition);
        }
        else if (rootMotionTransistioningOut)
        {
            // Reached only at normalized time 1 or later, so movement continues only when
            // rootMotionTransistioningOut is set. rootMotionMove and rootMotionTurn are not read
            // here.
            Player.Instance.locomotion.MoveWithRootMotion(animator.deltaPosition);
        }
    }

}

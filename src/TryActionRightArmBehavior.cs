/*
 * On entering a state, selects the arm additive layer and writes this asset's index into the
 * right-arm integer parameter.
 */
using UnityEngine;

public class TryActionRightArmBehavior : BaseBehavior
{
    public AnimatorActionRightArm animatorActionRightArm;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger(BaseTransistion.keyAdditiveArmInt, (int)AnimatorActionAdditive.ActionType.Arm);
        animator.SetInteger(BaseTransistion.keyRightArmInt, animatorActionRightArm.index);
    }
}

/*
 * On entering a state, selects the arm additive layer and writes this asset's index into the
 * left-arm integer parameter.
 */
using UnityEngine;

public class TryActionLeftArmBehavior : BaseBehavior
{
    public AnimatorActionLeftArm animatorActionLeftArm;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger(BaseTransistion.keyAdditiveArmInt, (int)AnimatorActionAdditive.ActionType.Arm);
        animator.SetInteger(BaseTransistion.keyLeftArmInt, animatorActionLeftArm.index);
    }
}

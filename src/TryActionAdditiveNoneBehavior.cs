/*
 * On entering a state, sets the animator's additive action integer to Nothing.
 */
using UnityEngine;

public class TryActionAdditiveNoneBehavior : BaseBehavior
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger(BaseTransistion.keyAdditiveActionInt, (int)AnimatorActionAdditive.ActionType.Nothing);
    }
}

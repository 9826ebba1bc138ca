/*
 * Drives an upper-body item action. With performAction set, entry selects the upper-body additive
 * layer and action index. The first update past applyNormalizedTime uses the action's item and, if
 * autoSetNone is set, clears both parameters; _complete makes this happen once per entry.
 */
using UnityEngine;


public class UpperBodyInventoryActionBehavior : BaseBehavior
{
    public AnimatorActionUpperBody upperBodyAction;

    [Range(0, 1f)]
    public float applyNormalizedTime;

    public bool performAction;

    public bool autoSetNone;

    public Player _player;

    public bool _complete;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);
        _player = (Player)inCharacter;
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // With performAction off, the state starts complete, so the update never uses the item.
        _complete = !performAction;

        if (performAction)
        {
            animator.SetInteger(BaseTransistion.keyAdditiveActionInt, (int)AnimatorActionAdditive.ActionType.UpperBody);
            animator.SetInteger(BaseTransistion.keyUpperBodyActionInt, upperBodyAction.index);
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_complete)
        {
            return;
        }

        // The comparison is strictly greater: with applyNormalizedTime 0.5, a time of exactly 0.5
        // waits for the next update.
        _complete = stateInfo.normalizedTime > applyNormalizedTime;

        if (_complete)
        {
            if (upperBodyAction.useItem != null)
            {
                _player.inventory.UseInventoryItem(upperBodyAction.useItem);
            }

            if (autoSetNone)
            {
                animator.SetInteger(BaseTransistion.keyUpperBodyActionInt, (int)AnimatorActionUpperBody.ActionType.None);
                animator.SetInteger(BaseTransistion.keyAdditiveActionInt, (int)AnimatorActionAdditive.ActionType.Nothing);
            }
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _complete = true;
    }
}

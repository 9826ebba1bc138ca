/*
 * Sets an animator float to a random speed factor when a state is entered and writes the base
 * value back on exit.
 */
using UnityEngine;
using TalneRex.Utility;

public class RandomSpeedModifierBehavior : BaseBehavior
{
    [MinMaxRange(0, 4f)]
    public MinMaxRange speedRandomRange;

    [Tooltip("The timeline of the speed modifier. The time is in normalized time ALWAYS 0 to 1. If the next transistion state has this behavior, we need to make sure we are using different parameter.")]
    public AnimatorParameter animParameterSpeedModifier;

    [Tooltip("Use this to multiply an already set speed modifier, instead of overriding it.")]
    public bool multiplyModifier;

    public float _originalModifier;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _originalModifier = 1f;

        if (multiplyModifier)
        {
            // Reads the shared speed multiplier, not animParameterSpeedModifier itself, and exit
            // writes that value into animParameterSpeedModifier. For example, a multiplier of 1.5
            // and a random 2 give 3 on entry and 1.5 on exit.
            _originalModifier = animator.GetFloat(BaseTransistion.keySpeedMultiplier);
        }

        animator.SetFloat(animParameterSpeedModifier.Hash, _originalModifier * speedRandomRange.GetRandomValue());
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetFloat(animParameterSpeedModifier.Hash, _originalModifier);
    }
}

/*
 * Sets the character's CurrentAction to the configured action once on state entry; update and exit
 * do nothing.
 */
using Kit;
using UnityEngine;

public class FSMActionBehavior : FSMBehavior
{
    [Tooltip("What's the action we want to set when we first enter this state")]
    public AnimatorAction action;
    
    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _character.CurrentAction = action;
    }
}

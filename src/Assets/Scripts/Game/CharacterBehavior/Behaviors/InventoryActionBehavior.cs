/*
 * Sets the player's CurrentAction on entry, and on exit marks consumedFood when that action's
 * index is ConsumeFood.
 */
using Kit;
using UnityEngine;

public class InventoryActionBehavior : FSMBehavior
{
    public AnimatorAction action;
    public Player _player;

    public override void Init(Character inCharacter)
    {
        _player = (Player)inCharacter;
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _player.CurrentAction = action;
    }

    public override void FSMStyleExit()
    {
        // Checked on exit, so the flag is raised only once the state is left.
        if (action.index == AnimatorAction.ConsumeFood)
        {
            //---Consume a recovery item at this point---//
            _player.consumedFood = true;
        }
    }
}

/*
 * Quick-turn state. On entry it sets the animator info, enables root-motion turning and requests
 * locomotion. On each animator move it turns the player by that frame's animator delta rotation.
 */
using UnityEngine;

public class QuickTurnBehavior : FSMBehavior
{
    public Player _player;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);
        _player = (Player)inCharacter;
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _player.SetAnimatorInfo(Player.AnimatorInfo.QuickTurning);
        _player.SetRootMotionTurn(true, -1f);
        _player.TransistionToLocomotion();
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _player.RootTurnTowards(_player.Animator.deltaRotation);
    }
}

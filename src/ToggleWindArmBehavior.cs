/*
 * Only when the current action type is the wind dash does entering flip the wind arm and clear
 * m_toggleWindArmCalled. Leaving then resets the action type to 0 and recomputes the action index.
 */
using UnityEngine;


public class ToggleWindArmBehavior : BaseBehavior
{
    public Player _player;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);
        _player = (Player)inCharacter;
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_player.actionType == (int)(Player.ActionMapType.WindDash))
        {
            _player.SetWindArmOn(!_player.windArmOn);

            _player.m_toggleWindArmCalled = false;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_player.actionType == (int)(Player.ActionMapType.WindDash))
        {
            _player.actionType = 0;
            _player.actionIndex = _player.GetDesireActionIndex();
        }
    }
}

using UnityEngine;

// How the pull goes from the player's hold on the switch: the stick pulled back pulls, else the hand holds.
public partial class PullSwitchBehavior
{
    public PullSwitchAction AttemptToIncreaseLeverage()
    {
        if (_player.m_leverage == null)
            return PullSwitchAction.NoValidPosition;

        if (_player.InputAxis.y < 0f)
        {
            _player.currentPullDirectionSign = 1;
            return _player.m_leverage.m_percent >= pullHandThreshold ? PullSwitchAction.ReadyToPull : PullSwitchAction.MovingIntoPosition;
        }

        return PullSwitchAction.Holding;
    }

    // Plays the pull switch animation forward for a pull and backward for a push.
    public void SetPullSwitchWeight(int inDirectionSign)
    {
        if (animParameterPullSwitchSpeed.IsValid)
            _player.m_animator.SetFloat(animParameterPullSwitchSpeed.Hash, inDirectionSign);
    }
}

/*
 * Drives a get-up animation state. On entry it marks the player as getting up, turns on
 * root-motion turning and extended time scale, and requests locomotion. Once the state's
 * normalized time reaches disablePuppetRagdollTime, it calls StopRagdollGetup a single time per
 * entry.
 */
using UnityEngine;

public class PuppetRagdollGetUpBehavior : FSMBehavior
{
    [Tooltip("What's the action we want to set when we first enter this state")]
    public AnimatorAction action;

    [Range(0, 1f)]
    public float disablePuppetRagdollTime;


    public bool _puppetDisabled;

    public Player _player;


    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);
        _player = (Player)inCharacter;
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _player.SetAnimatorInfo(Player.AnimatorInfo.GetUp);
        _player.SetRootMotionTurn(true, -1f);
        _player.TransistionToLocomotion();
        _player.extendedTimeScaleCharacter = true;

        _puppetDisabled = false;
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_puppetDisabled)
        {
            return;
        }

        if (stateInfo.normalizedTime < disablePuppetRagdollTime)
        {
            return;
        }

        // Set before the call so that later updates in this state return early; it is reset to
        // false on each enter.
        _puppetDisabled = true;

        _player.StopRagdollGetup(true);
    }
}

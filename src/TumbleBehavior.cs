/*
 * Tumble state. On entry it sets the animator info and extended time scale and turns off
 * stopRootMotionWhenStop. Each update checks for a ledge grab while normalized time is within
 * ableGrabRange, and each move applies root motion.
 */
using TalneRex.Utility;

using UnityEngine;

public class TumbleBehavior : FSMBehavior
{
    [MinMaxRange(0, 1f)]
    [Tooltip("The start and end time to grab/climb. The time is in %. 0.5 means will call when the animation is half way")]
    public MinMaxRange ableGrabRange;

    public PoolNames.MasterAudioSound tumblePlayerVO;

    public Player _player;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);
        _player = (Player)inCharacter;
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _player.SetAnimatorInfo(Player.AnimatorInfo.Tumbling);
        _player.extendedTimeScaleCharacter = true;
        _player.locomotion.stopRootMotionWhenStop = false;
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (ableGrabRange.InRange(stateInfo.normalizedTime))
        {
            // Called on every update inside the range, so the grab check repeats each frame of the
            // window.
            _player.ledgeHangBehavior.AbleToGrabLedge();
        }
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _player.locomotion.MoveWithRootMotion(animator.deltaPosition);
    }
}

/*
 * Dodge-roll state. It swaps in the configured capsule center and height while the animation is
 * inside the capsuleChangeStart to capsuleChangeEnd window and restores the saved capsule outside
 * it. It plays a dodge sound chosen from the surface type and moves the player by root motion
 * scaled by moveMultiplier.
 */
using System.Linq;

using UnityEngine;

public class RollBehavior : FSMBehavior
{
    [Tooltip("Tweak the roll so it moves further.")]
    public float moveMultiplier;

    [Tooltip("How much the sliding multiplier effects the roll, 1 is full, 0 is none.")]
    public float animationSlidingMultiplierEffect;

    [Range(0, 1f)]
    public float capsuleChangeStart, capsuleChangeEnd;

    public Vector3 capsuleCenter;
    public float capsuleHeight;

    public Vector3 _capsuleCenter;
    public float _capsuleHeight;

    public PoolNames.MasterAudioSound dodgeRockSound;
    public PoolNames.MasterAudioSound dodgeSnowSound;
    public PoolNames.MasterAudioSound dodgeWoodSound;
    public PoolNames.MasterAudioSound dodgeShallowWaterSound;
    public PoolNames.MasterAudioSound dodgeDeepWaterSound;
    public PoolNames.MasterAudioSound dodgeIceSound;

    public Player m_player;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);
        m_player = (Player)inCharacter;
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_player.SetAnimatorInfo(Player.AnimatorInfo.Action);
        m_player.SetRootMotionTurn(true, -1f);

        // Keeps only the fractional part so a looping state's time lies in 0..1; for example, 2.3
        // becomes 0.3.
        var normalizedTime = (stateInfo.normalizedTime - Mathf.Floor(stateInfo.normalizedTime));

        // Saved on each entry; this is the capsule restored whenever an update finds the time
        // outside the window.
        _capsuleCenter = new Vector3(m_player.capsuleCenter.x, m_player.capsuleCenter.y, m_player.capsuleCenter.z);
        _capsuleHeight = m_player.capsuleHeight;

        // Both bounds are exclusive here, while the update treats the start as inclusive. Entering
        // at exactly capsuleChangeStart keeps the saved capsule until the first update.
        if (capsuleChangeStart < normalizedTime && normalizedTime < capsuleChangeEnd)
        {
            m_player.SetCapsuleCenter(capsuleCenter);
            m_player.SetCapsuleHeight(capsuleHeight);
        }

        // Rock is only the starting value, because every branch below overwrites it. Any surface
        // not matched earlier, Sand and Cloth included, ends on the snow sound.
        var m_dodgeMasterAudioSound = dodgeRockSound;
        var surfaceType = m_player.surfaceDetector.surfaceType;
        if (surfaceType == Player.SurfaceDetector.SurfaceType.Deep)
        {
            m_dodgeMasterAudioSound = dodgeDeepWaterSound;
        }
        else if (surfaceType == Player.SurfaceDetector.SurfaceType.Shallow)
        {
            m_dodgeMasterAudioSound = dodgeShallowWaterSound;
        }
        else if (surfaceType == Player.SurfaceDetector.SurfaceType.Ice)
        {
            m_dodgeMasterAudioSound = dodgeIceSound;
        }
        else if (new string[] { "Wood" }.Contains(surfaceType.ToString()))
        {
            m_dodgeMasterAudioSound = dodgeWoodSound;
        }
        else if (new string[] { "Sand", "Cloth" }.Contains(surfaceType.ToString()))
        {
            m_dodgeMasterAudioSound = dodgeSnowSound;
        }
        else
        {
            m_dodgeMasterAudioSound = dodgeSnowSound;
        }

        m_player.m_FootstepMasterAudio.PlaySoundAndForget(m_dodgeMasterAudioSound, m_player.aiHearingAccurateness);
    }

    public override void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Uses the raw normalized time rather than the fractional part, so once the time reaches 1
        // or more the saved capsule stays.
        if (capsuleChangeEnd <= stateInfo.normalizedTime || stateInfo.normalizedTime < capsuleChangeStart)
        {
            m_player.SetCapsuleCenter(_capsuleCenter);
            m_player.SetCapsuleHeight(_capsuleHeight);
        }
        else
        {
            m_player.SetCapsuleCenter(capsuleCenter);
            m_player.SetCapsuleHeight(capsuleHeight);
        }
    }

    public override void FSMStyleExit()
    {
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_player.locomotion.MoveWithRootMotion(animator.deltaPosition * moveMultiplier);
    }
}

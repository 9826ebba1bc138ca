using Kit;
using UnityEngine;

public class GrabbedBehavior : FSMBehavior
{
    public Player m_player;

    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);

        m_player = (Player)inCharacter;
    }

    public override void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Putting this in because the cube could spawn in on the player, which causes them to get stuck
        m_player.characterController.enabled = false;

        // We need to make the character hang on to the end of the grapple
        m_player.movementHandler.enableLockXZ = true;

        // Some issue with this being false.
        m_player.waitSnapToEffecotr = false;
        m_player.enableAfterIKMove = false;

        m_player.layoutDetail.enableHeadEffectorGroup = true;
        m_player.layoutDetail.enableHeadDirectionWeight = false;

        m_player.m_animator.SetFloat(AnimatorParameters.standToGrabbedTransitionSpeed, 10f);

        m_player.canEnucySound = false;
    }
}

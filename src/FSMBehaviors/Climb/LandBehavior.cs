/*
 * Handles landing from a climb. Entry clears the grounded flags, the fall timer and the pull sign
 * and syncs the transform; each move step eases the animator root toward the transform and locks
 * its rotation.
 */
using UnityEngine;

public class LandBehavior : FSMBehavior
{
    public Player _player;

    public override void Init ( Character inCharacter )
    {
        base.Init( inCharacter );
        _player = inCharacter as Player;
    }

    public override void OnStateMove ( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        // Moves at most groundSpeed per move callback, so the root snaps into place once it is
        // within that distance.
        animator.rootPosition =
            Vector3.MoveTowards( animator.rootPosition, _player.m_transform.position, _player.m_blobShadow.groundSpeed );
        animator.rootRotation = _player.m_transform.rotation;
    }

    public override void FSMStyleEnter ( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        _player.m_grounded = false;
        _player.m_realGrounded = _player.m_grounded;
        _player.m_fallTimer = 0;
        _player.currentPullDirectionSign = 0;
        _player.RemoveHandHoldMovement();
        _player.SyncAnimatorTransformPosition();
    }
}

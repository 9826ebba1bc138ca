/*
 * Drives the player's mount-climbing state while dragging a cart. Entry saves the animator
 * root-motion and root-turning flags, then switches to root motion with root turning off. Each
 * update pins the animator axis parameters and requests a detach once the ride ends or the dash
 * button is released. Exit writes the saved flags back, so FSMStyleEnter must run before
 * FSMStyleExit or exit restores whatever the two fields last held.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class OnMountBehavior : FSMBehavior
{
    public Player _player;
    /// <summary>
    /// Saved on enter and written back on exit, so the state leaves root motion as it found it.
    /// </summary>
    public bool _oldRootMove;
    public bool _oldRootTurn;

    public override void Init ( Character inCharacter )
    {
        base.Init( inCharacter );
        _player = inCharacter as Player;
    }

    public override void FSMStyleEnter ( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        _player.SwitchMountState( PlayMountState.MountClimbing );

        _oldRootMove = _player.m_animator.applyRootMotion;
        _oldRootTurn = _player.m_useRootTurning;

        _player.m_zeroCenterlineRoot = true;
        _player.m_animator.applyRootMotion = true;
        _player.m_useRootTurning = false;
        _player.m_mount.draggingCart = true;
        // Both stamina recoverers start full, so the ride begins with no stamina loss carried
        // over.
        _player.m_grabHoldStaminaRecoverer.currentStamina = 1.0f;
        _player.m_lastclimbStaminaRecoverer.currentStamina = 1.0f;
        _player.m_startedGray = false;
        _player.RemoveHandHoldMovement();
    }

    public override void FSMStyleUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        if ( _player.m_bigIsolatedFoot != null )
            _player.m_bigIsolatedFoot.GetLowestFootMarkerPointInWorldSpace( ref _player.m_lowestFootMarkerPosition );

        if ( !_player.m_mount.riding )
            _player.TransitionPlayerDetachDragSled( new DetachParams(
                ClimbDirection.Free, false, PauseState.None ), stateInfo );

        if ( !Input.GetButton( _player.m_actionDash ) )
            _player.TransitionPlayerDetachDragSled( new DetachParams(
                ClimbDirection.Free, false, PauseState.None ), stateInfo );

        _player.m_animator.SetFloat( _player.m_parameterHolder.axisXFloatParam, 0.0f );
        _player.m_animator.SetFloat( _player.m_parameterHolder.axisYFloatParam, 1.0f );
    }

    public override void FSMStyleExit()
    {
        _player.ZeroInputValues();
        _player.EnableInput( true );

        _player.m_animator.applyRootMotion = _oldRootMove;
        _player.m_useRootTurning = _oldRootTurn;

        _player.m_zeroCenterlineRoot = false;
        _player.m_mount.draggingCart = false;

        _player.m_skeletonHandler.DisableLookAtIK();
    }
}

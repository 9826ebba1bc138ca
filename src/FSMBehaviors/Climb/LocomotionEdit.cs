/*
 * Runs free climbing locomotion on a surface. Entry turns ragdoll off, clears grounded and hold
 * state, and turns root motion on. Each update decides whether to hand off to a pendulum
 * transition, feeds the leverage and rotation parameters to the animator, and keeps a looping
 * climbing sound alive; exit stops that sound. Several update branches return early, which skips
 * the later parameter and sound steps for that frame. The move step zeroes the animator root
 * position and pins its rotation to the transform.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class Locomotion : FSMBehavior
{
	const string sLocomotionSoundNameContext = "Locomotion";

	[Tooltip("How long we want to lerp from climb to this state for the player rotation.")]
	public float climbToThisMaxLerpTime = 0.25f;
	[Tooltip("We will start tumbling after we are sliding this seconds later")]
    public float slidingToTumbleThreshold = 3.0f;
    [Range(-1.0f, 1.0f)]
    [Tooltip("Below this number the locomotion will play the quick turn animation")]
    public float quickTurnDot = -0.95f;
    [Tooltip("If the players pose is over this amount don't do quick turns.")]
    public float deepSnowQuickTurnThreshold = 0.4f;
    [Tooltip("The minimum speed required needed for quick turns.")]
    public float minSpeedForQuickTurn = 0.5f;
    [Tooltip("The players speed is the X axis, the fast angular speed is the Y axis. So you can make the player turn quicker when moving slower.")]
    public AnimationCurve fastAngularSpeedCurve;
    [Tooltip("The time to damp the rotate parameter used when circling in place.")]
    public float rotateDampTime = 3.5f;
	public Player _player;
    public float _targetAxisX;
    public float _targetAxisY;
    public UIManager _uiManager;
    public Controls _controls;
    public bool _tryPendulumOrStumble;
    /// <summary>
    /// Write-only flag. Once set, an update after m_checkHandFootHeldOverTime in this state
    /// requests a reposition pendulum transition.
    /// </summary>
    public bool TryPendulumOrStumble { set { _tryPendulumOrStumble = value; } }

    public override void Init ( Character inCharacter )
	{
		base.Init( inCharacter );
		_player = inCharacter as Player;
	}

	public override void FSMStyleEnter ( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		_player.m_skeletonHandler.Ragdoll( false );
        _player.m_grounded = false;
		_player.m_realGrounded = false;
		_player.SwitchClimbDirection( ClimbDirection.Free, false );
        _player.SwitchPauseState( PauseState.None );
		_player.foundClimbableInput = false;
		_player.SwitchIKState( IKState.Full );
		_player.m_climbableGrabHoldTimer = 0;
		_player.m_climbableBumpHoldTimer = 0;
		// Rebuilds the rotation from the character forward with world up, dropping any roll left
		// over from climbing.
		_player.m_transform.rotation = Quaternion.LookRotation( _player.GetCharacterForward(), Vector3.up );
        _player.ResetFalseTransitionTimer();
        _player.ResetLedgeSpot();

        animator.applyRootMotion = true;
		_player.RotateRootToTarget();

		_player.m_animator.SetBool( _player.m_parameterHolder.ledgeFoundBoolParam, false );
        _player.m_zeroCenterlineRoot = false;
	}

    public override void FSMStyleUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        // Any non-zero input counts as moving; there is no dead zone here.
        bool isMoving = _player.InputAxis.sqrMagnitude > 0.0f;

        if ( isMoving )
        {
            if ( _player.CheckAutoDynamicPendulum() || _player.CheckAutoSwingPendulumFromHeldTimer() )
            {
                // Pull is chosen only when the pull direction equals the transform's up vector;
                // any other value, including none, gives Bump.
                _player.TryFSMTransitionWithPendulum( _player,
                    _player.currentPullDirection == _player.m_transform.up ? PendulumTransitionType.Pull : PendulumTransitionType.Bump );

                return;
            }

            bool lowStamina = _player.LowStamina();
            float speed = 0.0f;

            // Averages the speeds of the two climbables below, but only when both exist; if either
            // is missing, the forward ray check gets 0.
            if ( _player.m_climbableBelow[0] != null && _player.m_climbableBelow[1] != null )
            {
                speed = ( _player.m_climbableBelow[0].currentBelowSpeed +
                    _player.m_climbableBelow[1].currentBelowSpeed ) / 2.0f;
            }

            if ( lowStamina || !_player.CheckForwardRayForTransition( speed ) )
            {
                if ( _player.CheckAutoSwingPendulumFromForwardRay() )
                {
                    _player.TryFSMTransitionWithPendulum( _player,
                        _player.currentPullDirection == _player.m_transform.up ? PendulumTransitionType.Pull : PendulumTransitionType.Bump );
                }
                else
                {
                    // No pendulum came from the forward ray, so the forward hit count is reset to
                    // the parameter holder's value.
                    _player.m_locomotionForwardHitCount = _player.m_parameterHolder.locomotionForwardHitCountValue;
                }
            }
        }

        // A recoverer at or below 1.0 only flags falling, and only when CheckClimbFalling returns
        // false. Above 1.0 the forward ray is checked again, this time against the player's
        // velocity magnitude.
        if ( _player.m_grabHoldStaminaRecoverer.currentStamina <= 1.0f )
        {
            if ( !_player.CheckClimbFalling() )
            {
                _player.m_showFalling = true;
            }
        }
        else
        {
            bool lowStamina = _player.LowStamina();

            if ( lowStamina || !_player.CheckForwardRayForTransition( _player.velocityMagnitude ) )
            {
                if ( _player.CheckAutoSwingPendulumFromForwardRay() )
                {
                    _player.TryFSMTransitionWithPendulum( _player,
                        _player.currentPullDirection == _player.m_transform.up ? PendulumTransitionType.Pull : PendulumTransitionType.Bump );
                }
                else
                {
                    _player.m_locomotionForwardHitCount = _player.m_parameterHolder.locomotionForwardHitCountValue;
                }
            }
        }

        // The leverage parameter is the leverage percent, or 0 when no leverage object is set.
        if ( _player.m_leverage != null )
        {
            _player.m_animator.SetFloat( _player.m_parameterHolder.leverageValueFloatParam,
                _player.m_leverage.m_percent );
        }
        else
        {
            _player.m_animator.SetFloat( _player.m_parameterHolder.leverageValueFloatParam,
                0 );
        }
        float axis = _player.m_animator.GetFloat( _player.m_parameterHolder.axisToAngleFloatParam );

        // Damps the rotate parameter toward the axis-to-angle value over rotateDampTime seconds,
        // using this frame's delta time.
        _player.m_animator.SetFloat( _player.m_parameterHolder.rotateFloatParam, axis, rotateDampTime, Time.deltaTime );

        if ( isMoving )
        {
            // The first check starts at index 0, and its result seeds a second check; a negative
            // result means no complex hold was found.
            int foundComplexHoldIndex = _player.LocomotionComplexHoldCheck( 0 );
            _player.LocomotionComplexHoldCheck( foundComplexHoldIndex );

            // New climbables are searched for only while the time in this state is below the hand
            // ability timer.
            if ( foundComplexHoldIndex < 0 && _player.m_timeInThisState < _player.m_useHandAbilityTimer )
            {
                _player.FindNewClimbables();
            }

            if ( _player.LowStamina() )
                _player.TryFSMTransitionWithPendulum( _player, PendulumTransitionType.LocomotionLowStamina );
        }

        // Returns after requesting the reposition, so the sound step below is skipped that frame.
        if ( _tryPendulumOrStumble && _player.m_timeInThisState > _player.m_checkHandFootHeldOverTime )
        {
            _player.TryFSMTransitionWithPendulum( _player, PendulumTransitionType.LocomotionReposition );
            return;
        }

        if ( _player.soundComponent && _player.soundClimbingSound )
        {
            string locomotionSoundName =
                _player.GetSoundName( _player.soundClimbingSound, sLocomotionSoundNameContext );

            // Starts the climbing sound only when no sound player is held; exit stops it and
            // clears the field so the next entry starts it again.
            if ( _player.m_soundPlayer == null )
            {
                _player.m_soundPlayer = _player.soundComponent.PlaySound( locomotionSoundName );
            }
        }
    }

    public override void OnStateMove( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		animator.rootPosition = Vector3.zero;
		animator.rootRotation = _player.m_transform.rotation;
	}

    public override void FSMStyleExit()
    {
        // The transform sync on exit is skipped for stays of 0.5 seconds or less.
        if ( _player.m_timeInThisState > 0.5f )
        {
            _player.SyncAnimatorTransformPosition();
        }

        if ( _player.soundComponent )
        {
            _player.soundComponent.StopClimbingSound( _player.m_soundPlayer );
            _player.m_soundPlayer = null;
        }
    }
}

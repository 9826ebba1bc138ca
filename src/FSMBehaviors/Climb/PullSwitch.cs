/*
 * Controls the player working a pull switch. Entry caches the synced switch and the right-hand
 * target, starts the hand-to-climb curve, and switches to the pulling climb type with the boost
 * meter shown. Each update does one of three things: handles the holding animation, where dash
 * pushes the switch in; drops back to a pendulum when velocity is too high; or acts on the result
 * of AttemptToIncreaseLeverage. RevertToPendulum is the common way out and clears the pull sign
 * and leverage before requesting the transition. Exit clears leverage and pull state, hides the
 * boost meter and disables look-at IK.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;

public partial class PullSwitchBehavior : FSMBehavior
{
    /// <summary>
    /// Values run in order from Invalid at -1 up to Failing at 6; CheckAutoDynamicPendulum depends
    /// on that order through its &lt; and &gt; comparisons.
    /// </summary>
    public enum PullSwitchAction
    {
        Invalid = -1,
        NoValidPosition,
        MovingIntoPosition,
        ReadyToPull,
        Pulling,
        Holding,
        Pushing,
        Failing
    }

    [Tooltip("Curves ID we want to apply right hand effector from all animation back to climb IK")]
    public string handToClimbCurveID;

    [Tooltip("The animation parameter to control pull switch animation speed")]
    public AnimatorParameter animParameterPullSwitchSpeed;

    [Tooltip("The right hand actual start moving when pulling in pull switch animation percent(1.0 is 100%)")]
    public float pullHandStart = 0.5f;

    [Tooltip("The right hand actual stop moving when pulling in pull switch animation percent(1.0 is 100%)")]
    public float pullHandEnd = 0.5f;

    [Tooltip("The minimum right hand position in order to push-in in pull switch animation percent(1.0 is 100%)")]
    public float pullHandThreshold = 0.5f;

    [Tooltip("The right hand with body holding at the max position in pull switch animation percent(1.0 is 100%)")]
    public float maxHandHold = 0.5f;

    [Tooltip("The right hand stop moving when pushing in pull switch animation percent(1.0 is 100%)")]
    public float pushHandEnd = 0.5f;

    [Header( "Sounds" )]
    [Tooltip("greater than or equal to this percentage the ring will be a large ring")]
    [Range(0.0f, 1.0f)]
    public float pushRingLargeThreshold = 0.5f;

    public PoolNames.MasterAudioSound pullSound;
    public PlaySoundResult _pullSoundResult;

    public PoolNames.MasterAudioSound pushLarge;
    public PoolNames.MasterAudioSound pushRingFinal;
    public PoolNames.MasterAudioSound pushRingLarge;
    public PoolNames.MasterAudioSound pushRingSmall;
    public PoolNames.MasterAudioSound pushSmall;
    public PoolNames.MasterAudioSound pushFail;
    public PoolNames.MasterAudioSound pushFailRing;

    public PoolNames.MasterAudioSound pullExertSound;
    public PoolNames.MasterAudioSound pushExertSound;

    
    [Header( "Effects" )]
    public PoolNames.PoolManagerObj pullStartFX;
    public PoolNames.PoolManagerObj pullFullFX;


    public Player _player;
    public EffectorCurve _handToClimb;
    public PullSwitch _syncPullSwitch;
    public EffectorAction.TargetDetail _cacheRightHand;
    public float _tryPendulumTime;
    
    /// <summary>
    /// The body push fraction recorded when dash pushes the switch in; CheckAutoDynamicPendulum
    /// compares it with pushRingLargeThreshold and may zero it.
    /// </summary>
    public float _pushPercent;
    public PullSwitchAction _pullSwitchAction;
    
    public PullSwitchAction CurrentPullSwitchAction => _pullSwitchAction;
    
    public float TryPendulumTime { set { _tryPendulumTime = value; } }
    public float PushPercent { get { return _pushPercent; } }
    
    public override void Init ( Character inCharacter )
    {
        base.Init( inCharacter );
        _player = inCharacter as Player;
    }

    public override void FSMStyleEnter ( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        // The switch and hand target are captured once per entry and used for the rest of the
        // state.
        _syncPullSwitch = _player.grabSwitchPoint.currPlayerPullSwitch;
        _cacheRightHand = _player.m_locomotionClientSpecific.m_currentRightHandTarget;
        _handToClimb = _player.AddOrGetFirstEnabledAction<EffectorCurveAction>( IKHandler.sRightHandID )
            ?.FindCurveByID( handToClimbCurveID );

        if ( _handToClimb != null )
            _handToClimb.Start( false );

        _player.currentPullDirection = null;
        _player.currentPullDirectionSign = 0;

        _player.SwitchPauseState( PauseState.None );
        _player.SwitchClimbDirection( ClimbDirection.None, false );
        _player.SwitchClimbType( ClimbType.Pulling, true );
        _player.SwitchMovementMode( MovementMode.Right );

        // The boost meter is shown here and faded out in exit.
        _player.m_showBoostMeter = true;
        _player.BoostMeterAction().FadeIn();
        _player.ZeroInputValues();
    }

    public override void FSMStyleUpdate ( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        // The transform is synced to the animator at the start of every update, before any early
        // return.
        _player.SyncAnimatorTransformPosition();
        
        if ( stateInfo.IsName( _player.m_parameterHolder.pullSwitchHoldingAnimationNameParam ) )
        {
            if ( Input.GetButtonDown( _player.m_actionDash ) )
            {
                // The push goes into the pull switch the player's hand is synced with, as far as the body was pushed.
                _pushPercent = _player.m_skeletonHandler.GetBodyPushPercentage();
                // The switch takes a percentage, so a body push of 0.4 arrives as 40.
                _syncPullSwitch.PushIn( _pushPercent * 100f );

                // A push percent of 0 and a direction sign of -1 are written before the cross-fade
                // to the pushing animation.
                _player.m_animator.SetFloat(
                    _player.m_parameterHolder.pullSwitchPushPercentParam, 0.0f );
                _player.m_animator.SetFloat(
                    _player.m_parameterHolder.pullDirectionSignParam, -1.0f );

                _player.m_animator.CrossFadeInFixedTimeNoAbort(
                    _player.m_parameterHolder.pullSwitchPushingAnimationNameParam,
                    _player.m_parameterHolder.pullSwitchBackCrossFadeTime );
            }
            else
            {
                // Full stamina percentage gives pullHandStart and none gives pullHandEnd; e.g.
                // with end 0.2, start 0.8 and half stamina, the result is 0.5.
                float percent = Mathf.Lerp(
                    pullHandEnd, pullHandStart, _player.m_grabHoldStaminaRecoverer.currentPercentage );
                _player.m_skeletonHandler.bodyPushPercentage = percent;

                animator.CrossFadeInFixedTimeNoAbort(
                    _player.m_parameterHolder.pullSwitchHoldingAnimationNameParam,
                    _player.m_parameterHolder.pullSwitchParameterTransitionTime, layerIndex, percent );
            }

            // While in the holding animation nothing below runs, including the velocity check.
            return;
        }

        // If either speed measure is at or above the post-cooldown maximum, the state reverts to
        // the pendulum and skips leverage work for this frame.
        if ( _player.velocityMagnitude >= _player.m_parameterHolder.maximumPostCooldownVelocity ||
             _player.velocity.magnitude >= _player.m_parameterHolder.maximumPostCooldownVelocity )
        {
            RevertToPendulum( stateInfo, layerIndex );

            _player.m_animator.SetFloat(
                _player.m_parameterHolder.pullSwitchPushPercentParam,
                _player.m_skeletonHandler.GetBodyPushPercentage() );

            _player.m_animator.SetFloat(
                _player.m_parameterHolder.pullDirectionSignParam, 1.0f );
            return;
        }

        PullSwitchAction action = AttemptToIncreaseLeverage();

        // During the starting animation the action is only recorded, not acted on.
        if ( stateInfo.IsName( _player.m_parameterHolder.pullSwitchStartingAnimationNameParam ) )
        {
            _pullSwitchAction = action;
            return;
        }

        // Pulling, Pushing and Failing fall through to the default warning; only NoValidPosition,
        // the two positioning cases and Holding change state here.
        switch ( action )
        {
            case PullSwitchAction.Invalid:
                Debug.LogWarning( "pull switch invalid action" );
                break;

            case PullSwitchAction.NoValidPosition:
                // Calls this class's CheckAutoDynamicPendulum, which may itself request the
                // pendulum transition, before trying the held-timer check.
                if ( CheckAutoDynamicPendulum() || _player.CheckAutoSwingPendulumFromHeldTimer() )
                {
                    _player.TryFSMTransitionWithPendulum( _player, PendulumTransitionType.PullSwitch );
                }
                else
                {
                    RevertToPendulum( stateInfo, layerIndex );
                }

                break;

            case PullSwitchAction.MovingIntoPosition:
            case PullSwitchAction.ReadyToPull:
            {
                // The weight is set from the pull sign before RevertToPendulum zeroes that sign.
                SetPullSwitchWeight( _player.currentPullDirectionSign );
                RevertToPendulum( stateInfo, layerIndex );
                _player.m_pullSwitchCurrentLeverageValue += _player.currentPullDirectionSign;
                break;
            }

            case PullSwitchAction.Holding:
            {
                // Holding clears the general leverage value and keeps the holding animation at the
                // stamina-based percent, as in the holding branch above.
                _player.m_currentLeverageValue = 0.0f;

                float percent = Mathf.Lerp(
                    pullHandEnd, pullHandStart, _player.m_grabHoldStaminaRecoverer.currentPercentage );

                animator.CrossFadeInFixedTimeNoAbort(
                    _player.m_parameterHolder.pullSwitchHoldingAnimationNameParam,
                    _player.m_parameterHolder.pullSwitchParameterTransitionTime, layerIndex, percent );

                break;
            }

            default:
                Debug.LogWarning( $"pull switch invalid action{action}" );
                break;
        }

        _pullSwitchAction = action;

        // Animator parameters are refreshed only for normalized times from 0 up to, but not
        // including, 0.9.
        if ( stateInfo.normalizedTime >= 0.9f || stateInfo.normalizedTime < 0 )
            return;

        _player.m_animator.SetFloat(
            _player.m_parameterHolder.pullSwitchPushPercentParam,
            _player.m_skeletonHandler.GetBodyPushPercentage() );
        
        _player.m_animator.SetFloat(
            _player.m_parameterHolder.pullDirectionSignParam, 1.0f );
    }

    /// <summary>
    /// Clears the pull sign and leverage. It fades into the pendulum while the state is still
    /// early, meaning normalized time is at or below the leverage max transition time, and cuts
    /// without a fade after that. Either way the climb type becomes Pendulum and the method returns
    /// false.
    /// </summary>
    public bool RevertToPendulum ( AnimatorStateInfo stateInfo, int layerIndex )
    {
        _player.currentPullDirectionSign = 0;
        _player.m_currentLeverageValue = 0.0f;

        {
            if ( stateInfo.normalizedTime <= _player.m_parameterHolder.leverageMaxTransitionDataTransitionTime )
            {
                _player.TransitionToNextStateWithFade(
                    _player.m_parameterHolder.pendulumTargetNormalizedTimePullSwitchParam,
                    _player.m_parameterHolder.pendulumTransitionTimeParam );
            }
            else
            {
                _player.TransitionToNextStateWithNoFade(
                    _player.m_parameterHolder.pendulumTargetNormalizedTimePullSwitchParam, layerIndex );
            }

            _player.m_currentRightHandOffset.y = 0;
            _player.SwitchClimbType( ClimbType.Pendulum );
            return false;
        }
    }

    public override void FSMStyleExit()
    {
        _player.m_currentLeverageValue = 0.0f;

        // The pull direction is cleared only when a sign is still set.
        if ( _player.currentPullDirectionSign != 0 )
        {
            _player.currentPullDirection = null;
            _player.currentPullDirectionSign = 0;
        }

        _player.m_drawLocomotionPullLine = false;
        _player.m_pullSwitchCurrentLeverageValue = 0;

        _player.SyncAnimatorTransformPosition();

        _player.m_showBoostMeter = false;

        _player.BoostMeterAction().FadeOut();
        _player.m_skeletonHandler.DisableLookAtIK();
    }

    /// <summary>
    /// Returns true only after requesting the PullSwitch pendulum transition; a push at or above
    /// pushRingLargeThreshold blocks it, e.g. 0.6 against 0.5.
    /// </summary>
    public bool CheckAutoDynamicPendulum( )
    {
        if ( _pushPercent >= pushRingLargeThreshold ) 
            return false;
        
        // OR with NoValidPosition, which is 0, keeps the stored action as it is; Invalid and
        // NoValidPosition stop here.
        PullSwitchAction action = _pullSwitchAction | PullSwitchAction.NoValidPosition;
        
        if ( action < PullSwitchAction.MovingIntoPosition )
            return false;
        
        // Pulling, Holding, Pushing and Failing also clear the push percent before the transition
        // is requested and true is returned.
        if ( action > PullSwitchAction.ReadyToPull )
            _pushPercent = 0.0f;
        
        _player.TryFSMTransitionWithPendulum( _player, PendulumTransitionType.PullSwitch );
        return true;
    }}

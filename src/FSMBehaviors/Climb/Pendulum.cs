/*
 * Runs the pendulum state, in which the player hangs by the hands with a failing grip. Init
 * invalidates the foot and hand markers and looks up the rapid-tap component on the last
 * climbable. Entry binds the no-foot hand curves, books climbing time, shows tutorial prompts, and
 * picks the pendulum animation type based on whether the cache is in use. Each update pushes
 * stamina into the animator, effects and UI, and turns the BumpUp and Jump inputs into shake taps
 * or a jump. Exit refills stamina, restores input and clears the pendulum flags.
 */
using System;
using DarkTonic.MasterAudio;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.UI;

public partial class PendulumBehavior : FSMBehavior
{
    [Range(0.0f, 1.0f)]
    [Tooltip("If the player stamina percent lost more than this will become one hand pendulum")]
    public float oneHandThreshold = 0.35f;

    [Tooltip("The left hand original offset from current center position of both hands in character space for climbing when the foot is floating and trying to find the new spot to put the foot")]
    public Vector3 leftHandNoFootOriginal;

    [Tooltip("The right hand original offset from current center position of both hands in character space for climbing when the foot is floating and trying to find the new spot to put the foot")]
    public Vector3 rightHandNoFootOriginal;

    [Tooltip("The forward reach distance for the hand while the foot is floating and trying to find the new spot.")]
    public float forwardReachNoFoot = 6.0f;

    [Tooltip("Curves ID we want to apply to first hand effector when we are moving the hand so the foot can find the new footing")]
    public string firstHandNoFootCurveID;

    [Tooltip("Curves ID we want to apply to second hand effector when we are moving the hand so the foot can find the new footing")]
    public string secondHandNoFootCurveID;

    public GameObject pendulumPrefab;

    public string pendulumUIAnimationName;
    
    public PoolNames.MasterAudioSound climbSlipSound;

    public TalneRex.Data.LinkBool linkDataTutorialPrompt;
    public int showTutorialPromptTimes;

    public string vibrationTag;
    public PendulumController _pendulum;

    public float PendulumTime { get { return _pendulumTime; } set { _pendulumTime = value; } }
    public float IgnoreShakeTap { set { _ignoreShakeTap = value; } }
    public bool SwingReposition { get { return _swingReposition; } set { _swingReposition = value; } }
    
    public RapidTapInput _shakeTapRegain;

    public float _currentPendulumTime;
    public int _pendulumStartFrame;
    public Player _player;
    public float _useCacheFallback;
    /// <summary>
    /// Lower bound for _totalStaminaLost, read from the parameter holder in Init.
    /// </summary>
    public float _staminaClamp;
    public float _totalStaminaLost;
    public float _totalStaminaBurnTime;
    public bool _staminaTapIsOverThreshold;
    public bool _tutorialTime;
    public int _numOfTimesQuickTapShown;

    public float colorFadeSpeed = 8.0f;

    public Color shakeTapOverThresholdColor;
    public Color shakeTapUnderThresholdColor;

    public EffectorCurve _firstHandNoFootCurve;
    public EffectorCurve _secondHandNoFootCurve;

    public InGameHUD _inGameHUD;
    public float _handMovePauseTime;
    public bool _leftHandMove;
    public bool _tryUseFootCache;
    public Color _currentColor;
    public Image _quickTapImage;
    public Animation _quickTapAnimation;
    public UIManager _uiManager;
    public Animator _holdOnPromptAnimator;
    public Animator _quickTapInfoFirstTimeAnimator;
    public VibrationManager.ActiveVibration _activeVibration;

    /// <summary>
    /// Backing field for PendulumTime; _ignoreShakeTap and _swingReposition below back the other
    /// two properties.
    /// </summary>
    public float _pendulumTime;

    public float _ignoreShakeTap;
    public bool _swingReposition;

    public override void Init ( Character inCharacter )
    {
        base.Init( inCharacter );
        _player = inCharacter as Player;

        // For a non-Player character Init stops here, leaving the UI manager, clamp and markers
        // untouched.
        if ( _player == null )
        {
            return;
        }
        _player.KillBelowVelocity();

        _uiManager = UIManager.instance;

        // Both values are cached once in Init, so later changes to the parameter holder are not
        // seen by this instance.
        _staminaClamp = _player.m_parameterHolder.staminaClampValue;
        _useCacheFallback = _player.m_parameterHolder.useCacheFallbackValue;

        {
            // this will gray out the foot indexes and require them to wait a little while before they are used.
            _player.m_bigIsolatedFoot.InvalidateMarkersBelowOnClimbable();
        }
        _player.m_isolatedHand[0].InvalidateCurrentMarker();
        _player.m_isolatedHand[1].InvalidateCurrentMarker();

        // The false-transition timer is reset only once it has reached the pendulum handoff time.
        if ( _player.m_falseTransitionTimer >= _player.m_parameterHolder.pendulumHandoffTimer )
        {
            _player.ResetFalseTransitionTimer();
        }

        if ( _player.m_lastClimbable.Get() )
        {
            // The same lookup is repeated on every entry, so the component follows the current
            // last climbable.
            _shakeTapRegain = _player.m_lastClimbable.Get().GetComponent<RapidTapInput>();
        }

        if ( _activeVibration != null )
        {
            _activeVibration.ForceStop( false );
        }
    }

    public void OnDestroy()
    {
        // Stopping the animation requires both the image and the animation to be assigned.
        if ( _quickTapImage != null
             && _quickTapAnimation != null )
            _quickTapAnimation.Stop();

        ResetActiveVibration();
    }

    /// <summary>
    /// Adds value to the running total and clamps the result to [_staminaClamp, 1]. With a clamp of
    /// 0.2, 0.9 plus 0.3 becomes 1.0 and 0.1 plus 0.05 becomes 0.2.
    /// </summary>
    public void IncrementStamina( float value )
    {
        _totalStaminaLost = Mathf.Clamp( _totalStaminaLost + value, _staminaClamp, 1.0f );
    }

    public override void FSMStyleEnter ( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        // The first no-foot curve belongs to the right hand and the second to the left; the
        // null-conditional access leaves a field null when no action is returned.
        _firstHandNoFootCurve = _player.AddOrGetFirstEnabledAction<EffectorCurveAction>( IKHandler.sRightHandID )
            ?.FindCurveByID( firstHandNoFootCurveID );

        if ( _firstHandNoFootCurve != null )
            _firstHandNoFootCurve.Init();

        _secondHandNoFootCurve =
            _player.AddOrGetFirstEnabledAction<EffectorCurveAction>( IKHandler.sLeftHandID )?.FindCurveByID(
                secondHandNoFootCurveID );

        if ( _secondHandNoFootCurve != null )
            _secondHandNoFootCurve.Init();

        _player.SyncAnimatorTransformPosition();
        _leftHandMove = true;
        _staminaTapIsOverThreshold = false;

        _player.m_grabHoldStaminaRecoverer.currentStamina = 1.0f; // make wall jumping easier
        _player.m_currentFloorHoldRecoverer.currentStamina = 1.0f; // make wall jumping easier

        // The time since the last climbing start is added to the non-climbing total, then the
        // start is reset to now so the next entry measures from here.
        _player.m_totalTimeSpentOtherThanClimbing += Time.time - _player.m_climbingTimeStart;
        _player.m_climbingTimeStart = Time.time;
        // The count is incremented before the tutorial check, so the prompt fires on exactly the
        // entry whose count equals showTutorialPromptTimes; later entries show it only while the
        // linked flag stays true.
        _player.m_pendulumTimes++;
        _player.m_animator.SetInteger( _player.m_parameterHolder.dynamicJumpIndexParam, 0 );

        if ( _player.m_showTutorialPrompts )
        {
            if ( showTutorialPromptTimes > 0 && _player.m_pendulumTimes == showTutorialPromptTimes )
            {
                linkDataTutorialPrompt.Value = true;
                _player.ShowTutorialPrompt( TutorialGoalType.PendulumShake );
                _player.m_jumpingGoal.success = true;
            }
            else if ( linkDataTutorialPrompt.Value )
            {
                _player.ShowTutorialPrompt( TutorialGoalType.PendulumShake );
                _player.m_jumpingGoal.success = true;
            }
        }

        // The stick count is sent to the animator, copied to the bump text and added to the score
        // before it is zeroed below; reordering these steps would lose it.
        _player.m_animator.SetFloat(
            _player.m_parameterHolder.pendulumShakesBeforePropertyParam,
            _player.m_bumpPromptStickStick );

        _player.m_animator.SetFloat(
            _player.m_parameterHolder.pendulumStaminaBlendParam,
            1.0f - _player.m_grabHoldStaminaRecoverer.currentStamina );

        // if our weight is too large, our shake tap is worse against the previous shaketap, which means there is a chance it does nothing.
        _player.m_lastShakeTapAdditionWeight = 0.0f;

        // With the cache, the animator gets type 0 and a hand pause of pauseTimeHand starts;
        // without it, type 1 is used.
        if ( _player.m_useCache )
        {
            _tryUseFootCache = true;
            _handMovePauseTime = _player.m_parameterHolder.pauseTimeHand;
            _player.m_animator.SetInteger( _player.m_parameterHolder.pendulumTypeParam, 0 );
            _player.SwitchPauseState( PauseState.PullingOut );
        }
        else
        {
            _player.m_animator.SetInteger( _player.m_parameterHolder.pendulumTypeParam, 1 );
        }

        _player.m_currentRightHandOffset.y = 0;
        _player.m_pendulumBumpText = _player.m_bumpPromptStickStick;

        if ( _player.m_gtmp )
        {
            _player.m_dynamicTransitionScore.adjustedScore +=
                _player.m_bumpPromptStickStick * _player.ShakeTapGtmpMultiplier( _player.m_gtmp );
        }

        _player.m_bumpPromptStickStick = 0;

        _player.m_bumpCount++;
        ResetActiveVibration();

        if ( _player.m_lastClimbableBelow != null )
            _player.m_lastClimbableBelow.activatorAI = _player;

        if ( _player.m_lastClimbable.Get() )
        {
            _shakeTapRegain = _player.m_lastClimbable.Get().GetComponent<RapidTapInput>();
        }

        if ( _shakeTapRegain != null && fasterShakeResponse )
        {
            _shakeTapRegain.AlmostOffCooldown();
        }

        _player.SetPendulum( true, 0.0f );
    }

    public override void FSMStyleUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        {
            // The hand climbable targets are cleared at the start of every update.
            _player.m_targetClimbableHand.Clear();

            if ( _player.m_bigIsolatedFoot != null )
                _player.m_bigIsolatedFoot.GetLowestFootMarkerPointInWorldSpace( ref _player.m_lowestFootMarkerPosition );

            if ( _player.m_useCache )
                _handMovePauseTime = Mathf.MoveTowards( _handMovePauseTime, 0.0f, Time.deltaTime );

            // The slip sound is limited to updates where no state time has accumulated yet and no
            // cache is in use.
            if ( !_player.m_useCache && _player.m_timeInThisState == 0.0f )
            {
                _player.soundComponent.PlayClimbSlipSound( GetFootPosition() );
            }

            _player.m_animator.SetFloat(
                _player.m_parameterHolder.pendulumShakesBeforePropertyParam,
                _player.m_bumpPromptStickStick );

            _player.m_animator.SetFloat(
                _player.m_parameterHolder.pendulumStaminaBlendParam,
                1.0f - _player.m_grabHoldStaminaRecoverer.currentStamina );

            // During an animator transition stamina is held at full, so the checks below read full
            // stamina until the transition ends.
            if ( _player.m_animator.isInitialized && _player.m_animator.IsInTransition( layerIndex ) )
            {
                _player.m_grabHoldStaminaRecoverer.currentStamina = 1.0f;
            }

            // At 0.1 or less the pendulum type becomes -3; StopPendulum is what sets it back to 0.
            if ( _player.m_grabHoldStaminaRecoverer.currentStamina <= 0.1f )
            {
                _player.m_animator.SetInteger( _player.m_parameterHolder.pendulumTypeParam, -3 );
            }

            // A shake prompt is queued only when no prompt is in progress and stamina has dropped
            // to half or less.
            if ( _player.m_tutorialPromptProperties.PromptProgress
                 == TutorialGoalType.None )
            {
                if ( _player.m_grabHoldStaminaRecoverer.currentStamina <= 0.5f )
                {
                    _player.m_tutorialPromptProperties.queuedPromptProgress = TutorialGoalType.PendulumShake;
                }
            }

            // The effects get the lost fraction, e.g. stamina 0.3 gives input 0.7; handlers whose
            // value is null are skipped.
            foreach ( var handler in _player.m_staminaEffectsHandlers )
            {
                if ( handler.Value )
                    handler.Value.ForceSetInput( 1.0f - _player.m_grabHoldStaminaRecoverer.currentStamina );
            }

            if ( CataclysmMain.ActionButtonBuffer( CataclysmMain.PlayerAction.BumpUp ) )
            {
                ShakeTapResult result = ShakeTap();

                ProcessShakeTapResult( result );
            }
            
            
            if (_player.m_parameterHolder.TryStamina())
                IncrementStamina( _player.m_grabHoldStaminaRecoverer.currentStamina );

            // Jump sets type -6 and returns, so the boost slider keeps last frame's value.
            if ( CataclysmMain.ActionButtonDown( CataclysmMain.PlayerAction.Jump ) )
            {
                _player.m_animator.SetInteger( _player.m_parameterHolder.pendulumTypeParam, -6 );
                return;
            }

            // The slider shows the lost stamina fraction, 1 minus the current stamina.
            if (_uiManager)
                _uiManager.PendulumBoostSliderFiller = 1.0f - _player.m_grabHoldStaminaRecoverer.currentStamina;
        }
    }

    public void StopPendulum()
    {
        _player.m_animator.SetInteger( _player.m_parameterHolder.pendulumTypeParam, 0 );
        
        // Hides the in-world capture and keeps the HUD visible for 1 second, with the GTMP timer
        // at one thousandth of that, 0.001.
        _inGameHUD.SceneCaptureHolder().InWorldSpaceParameters = false;
        _inGameHUD.visibilityTimer = 1.0f;
        _inGameHUD.visibilityTimerGTMP = _inGameHUD.visibilityTimer * 0.001f;
    }

    public override void FSMStyleExit()
    {
        if ( _shakeTapRegain != null && fasterShakeResponse )
        {
            _player.m_lastClimbable.TryClear();
        }

        _player.m_defaultMinimumTimeBetweenShakes = _player.m_parameterHolder.defaultMinimumTimeBetweenShakesValue;

        _player.IncrementVelocity( Vector3.zero );
        _player.ZeroInputValues();
        _player.EnableInput( true );
        _player.m_tryLedgeAutoMove = 0.0f;
        _player.m_showFalling = false;
        // Both recoverers are refilled on exit, just as on entry.
        _player.m_grabHoldStaminaRecoverer.currentStamina = 1.0f; // make leaving the wall easier

        _player.m_currentFloorHoldRecoverer.currentStamina = 1.0f; // make wall jumping easier

        _player.m_clientLocomotionJumpHelper.ResetJumpTimer();

        // The extra UI visibility stays on only when the prompt has reached PendulumShakeReady.
        if ( _player.m_tutorialPromptProperties.PromptProgress != TutorialGoalType.PendulumShakeReady )
            _player.m_youWantMoreUIProperties.useVisibility = false;

        if ( _player.m_tutorialPromptProperties.PromptProgress == TutorialGoalType.PendulumShake )
        {
            _player.m_tutorialPromptProperties.summaryText =
                _player.tutorialSettings.GetFinalSummaryString( TutorialGoalType.PendulumShake, -1 );
        }

        _player.visibleHandForVelocityLimits = null;

        if ( _player.m_secondaryTarget != null )
            _player.m_secondaryTarget.grabbed = false;

        if ( _player.m_targetClimbable != null )
        {
            _player.m_targetClimbable.SyncTransformPosition();
            _player.m_targetClimbable.m_isStable = true;
        }

        // The burn score gets the total burn time divided by the time spent climbing since the
        // start, but only while a penalty multiplier is set.
        if ( _player.m_staminaBurnPenaltyMultiplier > 0.0f )
        {
            _player.IncrementStaminaBurnScore( _totalStaminaBurnTime / _player.m_climbingTimeSinceStart );
        }

        ResetActiveVibration();

        if ( _player.m_useTopDownLimiting )
            _player.ApplyTopDownLimitations();

        _player.NotShakingText();
        // This SetPendulum(false) pairs with the SetPendulum(true) at the end of entry.
        _player.SetPendulum( false, 0.0f );
    }

    public void StartQuickTap()
    {

    }

    public void StopQuickTap()
    {

    }

    /// <summary>
    /// Removes the vibration from the manager and drops the reference; entry, exit and OnDestroy
    /// all call it.
    /// </summary>
    public void ResetActiveVibration()
    {
        VibrationManager.Remove( _activeVibration );
        _activeVibration = null;
    }
}

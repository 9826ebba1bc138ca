/*
 * Holds the player's climbing state: the surface it is on, the footholds below it, grip stamina,
 * timers and the animator parameters the climb drives. EnterClimb and ExitClimb set
 * m_targetClimbable, which InClimb reads. DetachFromClimbObject clears it along with the
 * remembered surface and the hand colliders. UpdateClimb advances the timers by the frame time,
 * and the Check methods read those timers, the forward-ray miss count and the footholds to decide
 * when the climb swings into a pendulum. The Transition methods replay or cross-fade the
 * animator's current state, while the nested classes carry hold stamina, limb markers, tutorial
 * text and sound playback.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

// Climbing: holds, grip stamina, pull switches, ledges and the hand-offs to the pendulum swing.
public partial class Player
{
    // Names of the climb animator parameters and the tuning values the climb states read.
    [Serializable]
    public class ClimbParameters
    {
        /// <summary>
        /// Each string here must match a parameter name in the player's animator controller;
        /// ZeroInputValues and TryFSMTransitionWithPendulum pass the axis and pendulum type names
        /// straight to the animator.
        /// </summary>
        [Header("Animator Parameters")]
        public string axisXFloatParam = "AxisX";
        public string axisYFloatParam = "AxisY";
        public string axisToAngleFloatParam = "AxisToAngle";
        public string rotateFloatParam = "Rotate";
        public string leverageValueFloatParam = "Leverage";
        public string ledgeFoundBoolParam = "LedgeFound";
        public string dynamicJumpIndexParam = "DynamicJumpIndex";
        public string pendulumTypeParam = "PendulumType";
        public string pendulumShakesBeforePropertyParam = "PendulumShakes";
        public string pendulumStaminaBlendParam = "PendulumStamina";
        public string pullDirectionSignParam = "PullDirectionSign";
        public string pullSwitchPushPercentParam = "PullSwitchPushPercent";
        public string pullSwitchHoldingAnimationNameParam = "PullSwitchHolding";
        public string pullSwitchPushingAnimationNameParam = "PullSwitchPushing";
        public string pullSwitchStartingAnimationNameParam = "PullSwitchStarting";
        public string ledgeHangingAnimationTagParam = "LedgeHanging";

        [Header("Values")]
        public float targetNormalizedTimeLedgeHangingAnimationTagParam = 0.5f;
        public float startNormalizedTimeLedgeHangingAnimationTagParam = 0.2f;
        public float endNormalizedTimeLedgeHangingAnimationTagParam = 0.8f;
        public float pendulumTargetNormalizedTimePullSwitchParam;
        public float pendulumTransitionTimeParam = 0.25f;
        public float leverageMaxTransitionDataTransitionTime = 0.5f;
        public float pullSwitchBackCrossFadeTime = 0.2f;
        public float pullSwitchParameterTransitionTime = 0.1f;
        public float maximumPostCooldownVelocity = 8f;
        /// <summary>
        /// Miss budget for CheckForwardRayForTransition: a hit refills m_locomotionForwardHitCount
        /// to this value and each miss takes one off, so with 3 the count reaches 0 after three
        /// misses in a row.
        /// </summary>
        public int locomotionForwardHitCountValue = 3;
        public float staminaClampValue;
        public float useCacheFallbackValue = 0.5f;
        public float pendulumHandoffTimer = 0.5f;
        public float pauseTimeHand = 0.3f;
        public float defaultMinimumTimeBetweenShakesValue = 0.15f;
        [Tooltip("How long a hold is kept before the climb swings into a pendulum by itself")]
        public float autoSwingHeldTime = 3f;
        [Tooltip("Seconds between two stamina burns while hanging")]
        public float staminaTickInterval = 0.1f;
        /// <summary>
        /// Time.time before which TryStamina refuses; with its default of 0 the first call
        /// succeeds.
        /// </summary>
        public float _nextStaminaTime;

        // True once every stamina tick interval.
        public bool TryStamina()
        {
            // Example: interval 0.1 and a success at 5.0 set the next time to 5.1, so a call at
            // 5.05 returns false and one at 5.1 returns true. Ticks missed during a long frame do
            // not queue up, so at most one is granted per call.
            if (Time.time < _nextStaminaTime)
                return false;
            _nextStaminaTime = Time.time + staminaTickInterval;
            return true;
        }
    }

    // Grip stamina of a hold, 1 is fresh and 0 is gone.
    [Serializable]
    public class StaminaRecoverer
    {
        public float currentStamina = 1f;
        public float maxStamina = 1f;

        /// <summary>
        /// A max of 0 or less yields 0 instead of dividing by it; for example, 0.25 of 0.5 gives
        /// 0.5.
        /// </summary>
        public float currentPercentage { get { return maxStamina > 0f ? currentStamina / maxStamina : 0f; } }
    }

    // Footholds or handholds that a limb picks from.
    [Serializable]
    public class IsolatedLimb
    {
        /// <summary>
        /// Candidate markers; GetLowestFootMarkerPointInWorldSpace skips null entries.
        /// </summary>
        public Transform[] markers = new Transform[0];
        [Tooltip("Seconds a marker stays grayed out once invalidated")]
        public float invalidateTime = 0.5f;
        /// <summary>
        /// -1 means no marker is chosen, which is also the value invalidation sets.
        /// </summary>
        public int currentMarker = -1;
        /// <summary>
        /// Time.time from which Valid is true again; it defaults to 0, so a new limb starts valid.
        /// </summary>
        public float _validTime;

        public bool Valid { get { return Time.time >= _validTime; } }

        /// <summary>
        /// Example: invalidateTime 0.5 called at Time.time 10 keeps Valid false until 10.5.
        /// </summary>
        public void InvalidateCurrentMarker()
        {
            currentMarker = -1;
            _validTime = Time.time + invalidateTime;
        }

        /// <summary>
        /// Behaves the same as InvalidateCurrentMarker: it clears the choice and starts the
        /// gray-out.
        /// </summary>
        public void InvalidateMarkersBelowOnClimbable()
        {
            InvalidateCurrentMarker();
        }

        /// <summary>
        /// ioPosition is only overwritten when a non-null marker exists, so with no markers the
        /// caller's value stands. The first marker found replaces it outright, and later ones
        /// replace it only if lower: markers at heights 2, 1 and 3 end with the one at 1.
        /// </summary>
        public void GetLowestFootMarkerPointInWorldSpace(ref Vector3 ioPosition)
        {
            bool found = false;
            foreach (Transform marker in markers)
            {
                if (marker == null)
                    continue;
                if (!found || marker.position.y < ioPosition.y)
                    ioPosition = marker.position;
                found = true;
            }
        }
    }

    [Serializable]
    public class ClimbableSurface
    {
        public Transform transform;
        public Transform TopTarget;
        /// <summary>
        /// Read by LocomotionComplexHoldCheck, where any value not approximately zero marks the
        /// hold as moving.
        /// </summary>
        public float currentBelowSpeed;
        public Character activatorAI;
        public bool m_isStable = true;
        /// <summary>
        /// Cached copy of transform.position, refreshed only by SyncTransformPosition; a null
        /// transform keeps the last cached value.
        /// </summary>
        public Vector3 _syncedPosition;

        public void SyncTransformPosition()
        {
            if (transform != null)
                _syncedPosition = transform.position;
        }
    }

    [Serializable]
    public class ClimbableRef
    {
        public Transform _target;

        public Transform Get() { return _target; }
        public void Set(Transform inTarget) { _target = inTarget; }
        public void TryClear() { _target = null; }
    }

    [Serializable]
    public class GrabTarget
    {
        public Transform transform;
        public bool grabbed;
    }

    [Serializable]
    public class TransitionScore
    {
        public float score;
        public float adjustedScore;
    }

    [Serializable]
    public class JumpHelper
    {
        public float jumpTimer;

        public void ResetJumpTimer() { jumpTimer = 0f; }
    }

    [Serializable]
    public class TutorialGoal
    {
        public TutorialGoalType goal;
        public bool success;
    }

    [Serializable]
    public class TutorialPromptProperties
    {
        public TutorialGoalType PromptProgress;
        public TutorialGoalType queuedPromptProgress;
        public string summaryText;
        public bool useVisibility;
    }

    [Serializable]
    public class TutorialSettings
    {
        public string pendulumShakeSummary = "Shake to regain your grip";

        public string GetFinalSummaryString(TutorialGoalType inGoal, int inCount)
        {
            // Both pendulum shake goals share the shake text, and every other goal shows its enum
            // name. A negative count, as ShowTutorialPrompt passes, leaves the count off;
            // PendulumShake with 2 gives the shake text followed by " (2)".
            string text = inGoal == TutorialGoalType.PendulumShake || inGoal == TutorialGoalType.PendulumShakeReady ? pendulumShakeSummary : inGoal.ToString();
            return inCount >= 0 ? text + " (" + inCount + ")" : text;
        }
    }

    [Serializable]
    public class Leverage
    {
        public float m_percent;
    }

    [Serializable]
    public class MountInfo
    {
        public bool riding;
        public bool draggingCart;
    }

    [Serializable]
    public class BlobShadow
    {
        public float groundSpeed = 0.1f;
    }

    [Serializable]
    public class ClientLocomotion
    {
        public EffectorAction.TargetDetail m_currentRightHandTarget = new EffectorAction.TargetDetail();
    }

    [Serializable]
    public class BoostMeter
    {
        public bool visible;

        public void FadeIn() { visible = true; }
        public void FadeOut() { visible = false; }
    }

    // The climbing skeleton: ragdolls the limbs, turns the body and reads how far the body is pushed.
    [Serializable]
    public class SkeletonHandler
    {
        /// <summary>
        /// Set in AwakeClimb; until then AdjustForwardToFaceBestOf does nothing.
        /// </summary>
        public Player _owner;
        public bool ragdoll;
        public bool lookAtIK = true;
        public float bodyPushPercentage;

        public void Ragdoll(bool inOn) { ragdoll = inOn; }
        public void DisableLookAtIK() { lookAtIK = false; }
        public float GetBodyPushPercentage() { return bodyPushPercentage; }

        // Turns the player's forward toward the best of the given points, within the max angle.
        public void AdjustForwardToFaceBestOf(Vector3 inTarget, Vector3 inSecondTarget = default(Vector3), float inMaxAngle = 180f)
        {
            if (_owner == null)
                return;
            Transform t = _owner.m_transform;
            // Both directions are flattened onto the horizontal plane, so only yaw changes.
            Vector3 first = Vector3.ProjectOnPlane(inTarget - t.position, Vector3.up);
            Vector3 second = Vector3.ProjectOnPlane(inSecondTarget - t.position, Vector3.up);
            // A second target equal to Vector3.zero, the default, counts as absent and the first
            // target is used. Otherwise the target needing the smaller turn from the current
            // forward wins, and a tie goes to the first.
            Vector3 best = inSecondTarget == default(Vector3) || Vector3.Angle(t.forward, first) <= Vector3.Angle(t.forward, second) ? first : second;
            // A target straight above or below leaves a near-zero flat vector, which LookRotation
            // cannot use, so the turn is skipped.
            if (best.sqrMagnitude < 0.0001f)
                return;
            // Turns at most inMaxAngle degrees per call. The default of 180 reaches any heading at
            // once, while 30 needs three calls for a 90 degree turn.
            t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(best, Vector3.up), inMaxAngle);
        }
    }

    public class ClimbSoundComponent : MonoBehaviour
    {
        public string climbSlipSound = "ClimbSlip";

        public PlaySoundResult PlaySound(string inSoundName)
        {
            // Plays at this component's own transform through MasterAudio; the caller keeps the
            // result to hand to StopClimbingSound later.
            return MasterAudio.PlaySound3DAtTransform(inSoundName, transform);
        }

        public void StopClimbingSound(PlaySoundResult inResult)
        {
            // Null results, and results with no acting variation, are ignored.
            if (inResult != null && inResult.ActingVariation != null)
                inResult.ActingVariation.Stop();
        }

        public void PlayClimbSlipSound(Vector3 inPosition)
        {
            MasterAudio.PlaySound3DAtVector3(climbSlipSound, inPosition);
        }
    }

    public class StaminaEffectsHandler : MonoBehaviour
    {
        public float input;

        public void ForceSetInput(float inValue) { input = inValue; }
    }

    [Header("Climb")]
    public ClimbParameters m_parameterHolder = new ClimbParameters();
    public StaminaRecoverer m_grabHoldStaminaRecoverer = new StaminaRecoverer();
    public StaminaRecoverer m_currentFloorHoldRecoverer = new StaminaRecoverer();
    public StaminaRecoverer m_lastclimbStaminaRecoverer = new StaminaRecoverer();
    public IsolatedLimb m_bigIsolatedFoot = new IsolatedLimb();
    /// <summary>
    /// Two separate limbs, each with its own markers and gray-out timer.
    /// </summary>
    public IsolatedLimb[] m_isolatedHand = { new IsolatedLimb(), new IsolatedLimb() };
    public ClimbableRef m_lastClimbable = new ClimbableRef();
    public ClimbableSurface m_lastClimbableBelow;
    /// <summary>
    /// Two foothold slots. CheckAutoDynamicPendulum treats both being null as no footing, and
    /// LocomotionComplexHoldCheck scans them in index order.
    /// </summary>
    public ClimbableSurface[] m_climbableBelow = new ClimbableSurface[2];
    // Null unless climbing (InClimb): not serialized, as Unity would fill it with an empty surface.
    [NonSerialized] public ClimbableSurface m_targetClimbable;
    /// <summary>
    /// Rebuilt by FindNewClimbables and emptied by DetachFromClimbObject.
    /// </summary>
    public List<Collider> m_targetClimbableHand = new List<Collider>();
    public GrabTarget m_secondaryTarget;
    public TransitionScore m_dynamicTransitionScore = new TransitionScore();
    public JumpHelper m_clientLocomotionJumpHelper = new JumpHelper();
    public TutorialGoal m_jumpingGoal = new TutorialGoal();
    public TutorialPromptProperties m_tutorialPromptProperties = new TutorialPromptProperties();
    public TutorialPromptProperties m_youWantMoreUIProperties = new TutorialPromptProperties();
    public TutorialSettings tutorialSettings = new TutorialSettings();
    public Dictionary<string, StaminaEffectsHandler> m_staminaEffectsHandlers = new Dictionary<string, StaminaEffectsHandler>();
    public SkeletonHandler m_skeletonHandler = new SkeletonHandler();
    public ClientLocomotion m_locomotionClientSpecific = new ClientLocomotion();
    public Leverage m_leverage;
    public MountInfo m_mount = new MountInfo();
    public BlobShadow m_blobShadow = new BlobShadow();
    public BoostMeter _boostMeter = new BoostMeter();
    public ClimbSoundComponent soundComponent;
    public Character m_targetCharacter;
    public AudioClip soundClimbingSound;
    public PlaySoundResult m_soundPlayer;
    public Transform visibleHandForVelocityLimits;
    public Transform grabNormalCamLocator;
    public LayerMask m_ledgeMask;
    /// <summary>
    /// ~0 sets every bit, so by default the forward ray and the overlap sphere hit all layers.
    /// </summary>
    public LayerMask climbableMask = ~0;
    [Tooltip("Input button used to dash and to let go of a pull switch")]
    public string m_actionDash = "Dash";

    public bool m_showTutorialPrompts = true;
    public bool m_showFalling;
    public bool m_showBoostMeter;
    public bool m_drawLocomotionPullLine;
    public bool m_useCache;
    public bool m_useTopDownLimiting;
    public bool m_useRootTurning = true;
    public bool m_zeroCenterlineRoot;
    public bool m_startedGray;
    public bool m_grounded;
    public bool m_realGrounded;
    public bool m_gtmp;
    public bool foundClimbableInput;
    public bool continuousAutoLigePull;

    public int m_pendulumTimes;
    public int m_bumpCount;
    public int m_bumpPromptStickStick;
    public int m_pendulumBumpText;
    /// <summary>
    /// Misses left before the forward ray counts as lost. Each further miss keeps subtracting, so
    /// the count can drop below zero.
    /// </summary>
    public int m_locomotionForwardHitCount;
    public int m_pullSwitchCurrentLeverageValue;
    public int currentPullDirectionSign;
    public Vector3? currentPullDirection;

    public float m_falseTransitionTimer;
    public float m_timeInThisState;
    public float m_climbingTimeStart;
    public float m_totalTimeSpentOtherThanClimbing;
    public float m_lastShakeTapAdditionWeight;
    public float m_defaultMinimumTimeBetweenShakes = 0.15f;
    public float m_tryLedgeAutoMove;
    /// <summary>
    /// Starts at 0, so IncrementStaminaBurnScore adds nothing until this is set.
    /// </summary>
    public float m_staminaBurnPenaltyMultiplier;
    public float m_staminaBurnScore;
    /// <summary>
    /// Grows in UpdateClimb while climbing with input, and restarts on EnterClimb.
    /// </summary>
    public float m_climbableGrabHoldTimer;
    public float m_climbableBumpHoldTimer;
    public float m_useHandAbilityTimer = 1f;
    public float m_checkHandFootHeldOverTime = 2f;
    public float m_currentLeverageValue;
    public float m_fallTimer;
    public float m_fxSpeed;
    [Tooltip("Fastest the player may fall while climbing top down limiting is on")]
    public float topDownMaxFallSpeed = 6f;
    [Tooltip("Shake tap multiplier when gtmp is on")]
    public float shakeTapGtmpMultiplier = 2f;
    [Tooltip("How far ahead the climb looks for a wall to keep climbing on")]
    public float forwardRayDistance = 0.6f;
    public float minimumInputMagnitude = 0.2f;

    public Vector3 m_currentRightHandOffset;
    public Vector3 m_lowestFootMarkerPosition;
    public Vector3 m_supportPosition;
    public Vector3 m_supportNormal = Vector3.up;
    public Vector3 m_rootMotionDelta;
    public Vector3 m_handHoldMovement;

    public ClimbDirection m_climbDirection;
    public PauseState m_pauseState;
    public IKState m_ikState = IKState.Full;
    public ClimbType m_climbType;
    public MovementMode m_movementMode;
    public PlayMountState m_mountState;
    public PendulumTransitionType m_pendulumTransition;

    /// <summary>
    /// Time since the last EnterClimb with a surface, or since AwakeClimb.
    /// </summary>
    public float m_climbingTimeSinceStart { get { return Time.time - m_climbingTimeStart; } }
    public bool InClimb { get { return m_targetClimbable != null; } }

    partial void AwakeClimb()
    {
        // Gives the skeleton handler the transform it turns; without this,
        // AdjustForwardToFaceBestOf returns early.
        m_skeletonHandler._owner = this;
        m_climbingTimeStart = Time.time;
    }

    partial void UpdateClimb()
    {
        // Both timers grow by the frame time with no upper limit. TryFSMTransitionWithPendulum
        // zeroes the state timer and ResetFalseTransitionTimer zeroes the other.
        m_timeInThisState += Time.deltaTime;
        m_falseTransitionTimer += Time.deltaTime;
        // Any non-zero stick counts, but hanging still does not advance the hold timer. For
        // example, 3 s of held stick with autoSwingHeldTime 3 makes
        // CheckAutoSwingPendulumFromHeldTimer true.
        if (InClimb && InputAxis.sqrMagnitude > 0f)
            m_climbableGrabHoldTimer += Time.deltaTime;
    }

    public T AddOrGetFirstEnabledAction<T>(string inID) where T : Behaviour
    {
        // An empty or unmatched id falls back to the player's own transform.
        Transform limb = FindDeepChild(transform, inID) ?? transform;
        // Disabled components are passed over. If every one is disabled or none exists, a new
        // component is added on that transform, so repeated calls can add several.
        foreach (T action in limb.GetComponents<T>())
        {
            if (action.enabled)
                return action;
        }
        return limb.gameObject.AddComponent<T>();
    }

    static Transform FindDeepChild(Transform inParent, string inName)
    {
        // An empty name returns null at once, which AddOrGetFirstEnabledAction turns into its
        // fallback.
        if (string.IsNullOrEmpty(inName))
            return null;
        // Depth-first: each child is checked, then its whole subtree, before its next sibling. The
        // first match in that order wins even when a shallower match comes later.
        foreach (Transform child in inParent)
        {
            if (child.name == inName)
                return child;
            Transform found = FindDeepChild(child, inName);
            if (found != null)
                return found;
        }
        return null;
    }

    public Vector3 GetCharacterForward() { return m_transform.forward; }
    public Vector3 GetCharacterUp() { return m_transform.up; }
    public Vector3 GetPositionPointInWorldSpace(Vector3 inLocalPoint) { return m_transform.TransformPoint(inLocalPoint); }
    public Vector3 GetVectorInWorldSpace(Vector3 inLocalVector) { return m_transform.TransformDirection(inLocalVector); }
    public Vector3 GetVectorInCharacterSpace(Vector3 inLocalVector) { return m_transform.TransformDirection(inLocalVector); }
    public Vector3 GetDistanceVector3InCharacterSpace() { return m_supportPosition - m_transform.position; }

    // The held direction in character space, or the given fallback when the stick is near rest.
    public Vector3 ApplyMinimumInputSystem(Vector3 inFallback)
    {
        // The stick's vertical axis becomes z, so forward on the stick is forward in character
        // space.
        Vector3 input = new Vector3(InputAxis.x, 0f, InputAxis.y);
        // Example: a stick at (0.1, 0.1) has a magnitude of about 0.14, under the default 0.2, so
        // inFallback is returned unchanged.
        return input.magnitude < minimumInputMagnitude ? inFallback : input;
    }

    public void SwitchClimbDirection(ClimbDirection inDirection, bool inForce) { m_climbDirection = inDirection; }
    public void SwitchPauseState(PauseState inState) { m_pauseState = inState; }
    public void SwitchIKState(IKState inState) { m_ikState = inState; }
    public void SwitchClimbType(ClimbType inType, bool inForce = false) { m_climbType = inType; }
    public void SwitchMovementMode(MovementMode inMode) { m_movementMode = inMode; }
    public void SwitchMountState(PlayMountState inState) { m_mountState = inState; }

    // The sound's name for the context, e.g. the locomotion sound of the climbing sound.
    public string GetSoundName(AudioClip inSound, string inContext)
    {
        // A null clip gives an empty name, so the result can be the context alone.
        string name = inSound != null ? inSound.name : string.Empty;
        return string.IsNullOrEmpty(inContext) ? name : inContext + name;
    }

    public void EnableInput(bool inEnable) { _inputEnabled = inEnable; }

    public void ZeroInputValues()
    {
        // The animator floats are zeroed too, so the climb blend does not keep the last stick
        // position.
        _inputAxis = Vector2.zero;
        if (m_animator != null)
        {
            m_animator.SetFloat(m_parameterHolder.axisXFloatParam, 0f);
            m_animator.SetFloat(m_parameterHolder.axisYFloatParam, 0f);
        }
    }

    public void IncrementVelocity(Vector3 inVelocity) { velocity += inVelocity; }

    // Drops any downward speed.
    public void KillBelowVelocity()
    {
        if (velocity.y < 0f)
            velocity.y = 0f;
    }

    public void ApplyTopDownLimitations()
    {
        // Only downward speed is clamped: -9 with the default 6 becomes -6, while -4 or any upward
        // speed is untouched.
        if (velocity.y < -topDownMaxFallSpeed)
            velocity.y = -topDownMaxFallSpeed;
    }

    public void ResetFalseTransitionTimer() { m_falseTransitionTimer = 0f; }
    /// <summary>
    /// The support falls back to the player's own position with an upward normal.
    /// </summary>
    public void ResetLedgeSpot() { m_supportPosition = m_transform.position; m_supportNormal = Vector3.up; }
    public void ResetRootMotionValues() { m_rootMotionDelta = Vector3.zero; }
    public void RemoveHandHoldMovement() { m_handHoldMovement = Vector3.zero; }
    public void SetSupportPosition(Vector3 inPosition, Vector3 inNormal) { m_supportPosition = inPosition; m_supportNormal = inNormal; }

    public void ClearHandAndFootStamina()
    {
        // Refills all three recoverers to their own maxima, so currentPercentage reads 1 wherever
        // the max is positive.
        m_grabHoldStaminaRecoverer.currentStamina = m_grabHoldStaminaRecoverer.maxStamina;
        m_currentFloorHoldRecoverer.currentStamina = m_currentFloorHoldRecoverer.maxStamina;
        m_lastclimbStaminaRecoverer.currentStamina = m_lastclimbStaminaRecoverer.maxStamina;
    }

    /// <summary>
    /// Example: a score of 2 with a multiplier of 0.5 adds 1.
    /// </summary>
    public void IncrementStaminaBurnScore(float inScore) { m_staminaBurnScore += inScore * m_staminaBurnPenaltyMultiplier; }
    public float ShakeTapGtmpMultiplier(bool inGtmp) { return inGtmp ? shakeTapGtmpMultiplier : 1f; }
    public void NotShakingText() { m_pendulumBumpText = 0; }

    public void ShowTutorialPrompt(TutorialGoalType inGoal)
    {
        m_tutorialPromptProperties.PromptProgress = inGoal;
        // Passing -1 keeps the count out of the summary.
        m_tutorialPromptProperties.summaryText = tutorialSettings.GetFinalSummaryString(inGoal, -1);
        m_youWantMoreUIProperties.useVisibility = true;
    }

    public BoostMeter BoostMeterAction() { return _boostMeter; }

    public void DropFXSpeed() { m_fxSpeed = 0f; }
    public void SetFXSpeed(float inSpeed) { m_fxSpeed = inSpeed; }

    // Puts the animator's model back on the player's transform after root motion moved it.
    public void SyncAnimatorTransformPosition()
    {
        // Acts only when the animator sits on another transform, such as a child model; resetting
        // its local offset and rotation lines it up with the player again.
        if (m_animator != null && m_animator.transform != transform)
        {
            m_animator.transform.localPosition = Vector3.zero;
            m_animator.transform.localRotation = Quaternion.identity;
        }
    }

    public void RotateRootToTarget()
    {
        if (m_targetClimbable != null && m_targetClimbable.transform != null)
        {
            // Flattened so the player only yaws toward the surface's pivot; a pivot straight above
            // or below gives a near-zero vector and the turn is skipped.
            Vector3 toWall = Vector3.ProjectOnPlane(m_targetClimbable.transform.position - m_transform.position, Vector3.up);
            if (toWall.sqrMagnitude > 0.0001f)
                m_transform.rotation = Quaternion.LookRotation(toWall, Vector3.up);
        }
        // Runs even with no target, so the model is realigned either way.
        SyncAnimatorTransformPosition();
    }

    // No footholds under either foot and still holding on: the climb swings.
    public bool CheckAutoDynamicPendulum()
    {
        // Needs an active climb, both foothold slots empty and the player not grounded.
        return InClimb && m_climbableBelow[0] == null && m_climbableBelow[1] == null && !m_grounded;
    }

    public bool CheckAutoSwingPendulumFromHeldTimer()
    {
        return m_climbableGrabHoldTimer >= m_parameterHolder.autoSwingHeldTime;
    }

    public bool CheckAutoSwingPendulumFromForwardRay()
    {
        // Fires once CheckForwardRayForTransition has used up the miss count while the stick
        // pushes up.
        return m_locomotionForwardHitCount <= 0 && InputAxis.y > 0f;
    }

    // Looks ahead for a wall to keep climbing on; counts the misses down before swinging.
    public bool CheckForwardRayForTransition(float inSpeed)
    {
        // The reach grows with one frame of speed: 0.6 plus 3 units/s over 0.02 s gives 0.66.
        // Negative speed adds nothing.
        float distance = forwardRayDistance + Mathf.Max(0f, inSpeed) * Time.deltaTime;
        if (Physics.Raycast(m_transform.position, GetCharacterForward(), distance, climbableMask))
        {
            // A hit restores the full miss budget.
            m_locomotionForwardHitCount = m_parameterHolder.locomotionForwardHitCountValue;
            return true;
        }
        m_locomotionForwardHitCount--;
        return false;
    }

    // True while the grip still holds the player on the wall.
    public bool CheckClimbFalling()
    {
        return m_grabHoldStaminaRecoverer.currentStamina > 0f;
    }

    // Index of the first foothold at or after inStart that moves the player (a complex hold), or -1.
    public int LocomotionComplexHoldCheck(int inStart)
    {
        // A negative start is clamped to 0, and a start past the end returns -1.
        for (int i = Mathf.Max(0, inStart); i < m_climbableBelow.Length; i++)
        {
            // Approximately is used so that tiny float noise on a still hold is not taken as
            // movement.
            if (m_climbableBelow[i] != null && !Mathf.Approximately(m_climbableBelow[i].currentBelowSpeed, 0f))
                return i;
        }
        return -1;
    }

    public void FindNewClimbables()
    {
        // The list is replaced, not appended to.
        m_targetClimbableHand.Clear();
        // The sphere is centred one character-up vector above the position, with the forward ray's
        // distance as its radius.
        m_targetClimbableHand.AddRange(Physics.OverlapSphere(m_transform.position + GetCharacterUp(), forwardRayDistance, climbableMask));
    }

    public void TryFSMTransitionWithPendulum(Player inPlayer, PendulumTransitionType inType)
    {
        m_pendulumTransition = inType;
        // Restarts the state timer so the new pendulum state counts from zero.
        m_timeInThisState = 0f;
        if (m_animator != null)
            m_animator.SetInteger(m_parameterHolder.pendulumTypeParam, (int)inType);
    }

    public void TransitionToNextStateWithFade(float inNormalizedTime, float inTransitionTime)
    {
        if (m_animator != null)
            m_animator.CrossFade(m_animator.GetCurrentAnimatorStateInfo(0).fullPathHash, inTransitionTime, 0, inNormalizedTime);
    }

    public void TransitionToNextStateWithNoFade(float inNormalizedTime, int inLayer)
    {
        if (m_animator != null)
            m_animator.Play(m_animator.GetCurrentAnimatorStateInfo(inLayer).fullPathHash, inLayer, inNormalizedTime);
    }

    public void TransitionToNextStateWithNoFadeAtAnimationTime(float inNormalizedTime, float inTime, bool inForce)
    {
        if (m_animator == null)
            return;
        AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
        // Unless forced, waits until the current state passes inNormalizedTime. Example: a
        // threshold of 0.8, inTime 0.2 and a state at 0.85 replays from 0.2; a negative inTime
        // replays from the threshold itself.
        if (inForce || info.normalizedTime >= inNormalizedTime)
            m_animator.Play(info.fullPathHash, 0, inTime >= 0f ? inTime : inNormalizedTime);
    }

    public void TransitionPlayerDetachDragSled(DetachParams inParams, AnimatorStateInfo inStateInfo)
    {
        // Leaving the sled clears both mount flags before the detach parameters set the direction
        // and pause state.
        m_mount.draggingCart = false;
        m_mount.riding = false;
        SwitchMountState(PlayMountState.None);
        SwitchClimbDirection(inParams.direction, inParams.force);
        SwitchPauseState(inParams.pause);
    }

    public void DetachFromClimbObject(AnimatorStateInfo inStateInfo)
    {
        // Clearing the target makes InClimb false, which stops the hold timer and the auto
        // pendulum checks.
        m_targetClimbable = null;
        m_lastClimbable.TryClear();
        m_targetClimbableHand.Clear();
        SwitchClimbDirection(ClimbDirection.None, true);
    }

    public void EnterClimb(ClimbableSurface inClimbable, Vector3 inNormal, bool inForce)
    {
        // A null surface is allowed and leaves the climb. Only a real surface updates the
        // remembered surface, the attach point and the timers.
        m_targetClimbable = inClimbable;
        m_supportNormal = inNormal;
        if (inClimbable != null)
        {
            m_lastClimbable.Set(inClimbable.transform);
            _climbAttachPoint = inClimbable.transform;
            m_climbingTimeStart = Time.time;
            // Restarts the hold timer so the auto swing counts from this surface.
            m_climbableGrabHoldTimer = 0f;
        }
    }

    public void ExitClimb(ClimbableSurface inNext)
    {
        // Passing null ends the climb; passing a surface moves onto it with an upward support
        // normal.
        EnterClimb(inNext, Vector3.up, true);
    }
}

public enum ClimbDirection { None, Free, Up, Down, Left, Right }

public enum PauseState { None, PullingOut, Holding }

public enum IKState { None, Hands, Full }

public enum ClimbType { Climbing, Pulling, Pendulum }

public enum MovementMode { Left, Right, Both }

public enum PlayMountState { None, MountClimbing, Riding }

/// <summary>
/// Sent to the animator as an integer (Pull is 0 and PullSwitch is 4), so reordering the members
/// changes what the animator receives.
/// </summary>
public enum PendulumTransitionType { Pull, Bump, LocomotionLowStamina, LocomotionReposition, PullSwitch }

public enum TutorialGoalType { None, PendulumShake, PendulumShakeReady }

/// <summary>
/// Bundles the direction, force flag and pause state that TransitionPlayerDetachDragSled applies.
/// </summary>
public struct DetachParams
{
    public ClimbDirection direction;
    public bool force;
    public PauseState pause;

    public DetachParams(ClimbDirection inDirection, bool inForce, PauseState inPause)
    {
        direction = inDirection;
        force = inForce;
        pause = inPause;
    }
}

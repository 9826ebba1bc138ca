/*
 * Holds the player's animation-driven movement state: small enums and settings, a
 * RootMotionLocomotion that applies root motion deltas through the CharacterController while
 * turning toward a direction, and methods the animation code calls to change animator info,
 * stumble, slow time and hand over to or back from the ragdoll. AwakeLocomotion sets the owner
 * that RootMotionLocomotion dereferences, so it must run before any root motion move. Turn and
 * forward multipliers are collected by multiplication and reset to 1 after every move, so
 * UpdateMotorTurnRates and other callers must add theirs before that frame's move. UseTimeSlow
 * changes the global time scale and UpdateLocomotion restores it once the real-time duration has
 * passed.
 */
using System;
using System.Collections.Generic;
using RootMotion.Dynamics;
using UnityEngine;

// Root motion locomotion: actions, stumbles, rolls, swimming, pull ups and the ragdoll hand-off.
public partial class Player
{
    public enum AnimatorInfo { Locmotion, Action, Addictive, GetUp, QuickTurning, Ragdoll, Tumbling, PullingUp }

    public enum ActionMapType { None, TimeSlow, WindDash }

    public enum MotorTurnRateType { Move, Fall, Swim }

    public enum StaminaUseDelay { None, SwimMovement }

    public enum PuppetRagdollState { Animated, Ragdoll, GettingUp }

    [Serializable]
    public class SurfaceDetector
    {
        public enum SurfaceType { Normal, Shallow, Deep, Ice }

        public SurfaceType surfaceType;
    }

    [Serializable]
    public class NumberStamina
    {
        public StaminaUseDelay staminaRegainDelay;
    }

    [Serializable]
    public class FootstepAudio
    {
        public Transform source;

        /// <summary>
        /// Plays nothing for a null sound or one with playSound off; the hearing accurateness is
        /// clamped to 0..1 and passed as the MasterAudio volume, so 1.5 plays at full and -0.2 at
        /// silence.
        /// </summary>
        public void PlaySoundAndForget(PoolNames.MasterAudioSound inSound, float inHearingAccurateness)
        {
            if (inSound != null && inSound.playSound)
                DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform(inSound.group.ToString(), source, Mathf.Clamp01(inHearingAccurateness));
        }
    }

    [Serializable]
    public class IKLedgeHangSetting
    {
        public float maximumHandEmptyPositionMultiplier = 0.1f;
        public float handHitMaximumPositionFromWrist = 0.15f;
    }

    [Serializable]
    public class MeleeSetting
    {
        public float meleeRadius = 0.3f;
        public Vector3 meleeUp = new Vector3(0f, 1.2f, 0f);
    }

    [Serializable]
    public class DebugToggleSet
    {
        public bool MasterToggle;
        public bool PullUp;
        public bool AutoPull;
        public bool ClimbLeap;
        public bool ShowDebugPosition;
        public bool ShowDebugText;
        public bool ShowDebugMove;
    }

    public static class DebugDraw
    {
        /// <summary>
        /// Draws three axis-aligned lines through the center, each twice the radius long, as a
        /// cross rather than a wire sphere; with no duration they last one frame.
        /// </summary>
        public static void DrawSphere(Vector3 inCenter, float inRadius, Color inColor)
        {
            Debug.DrawLine(inCenter - Vector3.up * inRadius, inCenter + Vector3.up * inRadius, inColor);
            Debug.DrawLine(inCenter - Vector3.right * inRadius, inCenter + Vector3.right * inRadius, inColor);
            Debug.DrawLine(inCenter - Vector3.forward * inRadius, inCenter + Vector3.forward * inRadius, inColor);
        }

        /// <summary>
        /// The two crosses sit half the height above and below inStart along the rotated up; inEnd
        /// only ends the center line and does not move them. With identity rotation and half height
        /// 0.9, the crosses are at inStart ±0.9 on Y.
        /// </summary>
        public static void DrawCapsule(Vector3 inStart, float inRadius, float inHalfHeight, Vector3 inEnd, Quaternion inRotation, Color inColor)
        {
            Vector3 up = inRotation * Vector3.up * inHalfHeight;
            DrawSphere(inStart + up, inRadius, inColor);
            DrawSphere(inStart - up, inRadius, inColor);
            Debug.DrawLine(inStart, inEnd, inColor);
        }
    }

    [Serializable]
    public class GizmoDrawers
    {
        public List<Action<object>> drawers = new List<Action<object>>();

        public void RegisterGizmosDrawer(Action<object> inDrawer) { drawers.Add(inDrawer); }
    }

    [Serializable]
    public class SwingController
    {
        public float swingTime;

        /// <summary>
        /// A swing counts as busy while swingTime is above zero; Stop zeroes it.
        /// </summary>
        public bool IsBusy { get { return swingTime > 0f; } }
        public void Stop() { swingTime = 0f; }
    }

    // Moves the player by the animator's root motion, with turn and forward rate multipliers.
    [Serializable]
    public class RootMotionLocomotion
    {
        /// <summary>
        /// Set by AwakeLocomotion; until then it is null and MoveWithRootMotion would throw.
        /// </summary>
        public Player _owner;
        public bool applyRootMotionRotation;
        public bool ignoreRootMotionDestinationLocked;
        public bool overrideRotateRate;
        public bool stopRootMotionWhenStop = true;
        public float slopedLimit = 45f;
        public float turnRate = 360f;
        public Vector2 inputMoveDirection;
        public Vector3 _rotateDirection;
        /// <summary>
        /// Null means no locked destination, so ApplyDestinationLockedRootMotion moves by the full
        /// delta.
        /// </summary>
        public Vector3? destination;
        /// <summary>
        /// Both multipliers multiply together: adding 0.5 and then 2 leaves 1. MoveWithRootMotion
        /// resets both to 1 after each move, so each one lasts for a single move.
        /// </summary>
        public float _turnRateMultiplier = 1f;
        public float _forwardRateMultiplier = 1f;

        public T GetStateMachineBehaviour<T>() where T : StateMachineBehaviour
        {
            // Null without an animator; otherwise the animator's first behaviour of that type.
            return _owner.m_animator != null ? _owner.m_animator.GetBehaviour<T>() : null;
        }

        public void AddTurnRateMultiplier(float inMultiplier) { _turnRateMultiplier *= inMultiplier; }
        public void AddForwardRateMultiplier(float inMultiplier) { _forwardRateMultiplier *= inMultiplier; }

        public bool ApproximatelySlope(Vector3 inSurfaceNormal)
        {
            // True when the surface tilts from world up by at most slopedLimit degrees: a floor
            // normal passes, and a wall normal at 90 degrees fails against the default 45.
            return Vector3.Angle(Vector3.up, inSurfaceNormal) <= slopedLimit;
        }

        public void MoveWithRootMotion(Vector3 inDelta)
        {
            // The forward multiplier scales the whole delta, the vertical part included.
            Vector3 delta = inDelta * _forwardRateMultiplier;
            CharacterController cc = _owner.GetComponent<CharacterController>();
            // The controller's Move collides and slides; without an enabled controller the
            // transform is moved directly, with no collision at all.
            if (cc != null && cc.enabled)
                cc.Move(delta);
            else
                _owner.transform.position += delta;

            // A near-zero direction skips turning, so the player keeps its facing.
            if (_rotateDirection.sqrMagnitude > 0.0001f)
            {
                // The direction is flattened onto the horizontal plane; the tiny forward nudge
                // keeps LookRotation from getting a zero vector when the direction points straight
                // up or down.
                Quaternion target = Quaternion.LookRotation(Vector3.ProjectOnPlane(_rotateDirection, Vector3.up).normalized + Vector3.forward * 0.0001f, Vector3.up);
                // Normally a turnRate of 360 with a multiplier of 0.5 turns 180 degrees per
                // second; the override doubles the base to 720 and ignores the multiplier. Abs
                // lets a negative rate still turn.
                float rate = overrideRotateRate ? turnRate * 2f : turnRate * _turnRateMultiplier;
                _owner.transform.rotation = Quaternion.RotateTowards(_owner.transform.rotation, target, Mathf.Abs(rate) * Time.deltaTime);
            }
            _turnRateMultiplier = 1f;
            _forwardRateMultiplier = 1f;
        }

        // Root motion that may not carry the player past its locked destination.
        public void ApplyDestinationLockedRootMotion(Vector3 inDelta)
        {
            // When the delta is longer than the gap to the destination, it is replaced by that
            // whole gap, vertical part included: 2 m away with a 3 m delta moves exactly onto the
            // destination. The forward multiplier still scales the clamped delta afterward.
            if (destination.HasValue)
            {
                Vector3 toDestination = destination.Value - _owner.transform.position;
                if (inDelta.sqrMagnitude > toDestination.sqrMagnitude)
                    inDelta = toDestination;
            }
            MoveWithRootMotion(inDelta);
        }
    }

    [Header("Locomotion")]
    public RootMotionLocomotion locomotion = new RootMotionLocomotion();
    public SurfaceDetector surfaceDetector = new SurfaceDetector();
    public NumberStamina numberStamina = new NumberStamina();
    public FootstepAudio m_FootstepMasterAudio = new FootstepAudio();
    public IKLedgeHangSetting ikLedgeHangSetting = new IKLedgeHangSetting();
    public MeleeSetting m_meleeSetting = new MeleeSetting();
    public DebugToggleSet DebugToggles = new DebugToggleSet();
    public GizmoDrawers fpsShootingSystem = new GizmoDrawers();
    public SwingController swingController = new SwingController();
    public LedgeHangBehavior ledgeHangBehavior;
    public RagdollController ragdollController;
    // The dimension the player is in: the physics layer it lives in, which its ragdoll's bones take too.
    public int dimension { get { return gameObject.layer; } }
    public PuppetMaster puppetMaster;
    public Transform realObjectRoot;
    public Transform model;
    public AnimationClip swimTimeSlowLocomotion;

    public AnimatorInfo currentAnimatorInfo;
    public AnimatorAction _currentStumbleAction;
    /// <summary>
    /// Animator parameter names for the run blends and the stumble push that SetStumbleStateInfo
    /// writes.
    /// </summary>
    public string animKeyRunHorizontal = "RunHorizontal";
    public string animKeyRunForward = "RunForward";
    public string animKeyStumbleX = "StumbleX";
    public string animKeyStumbleY = "StumbleY";
    public int actionIndex;
    [Tooltip("The action the player picked last, taken back after a one-off action such as the wind dash")]
    public int desiredActionIndex;
    public int actionType;
    public float runHorizontalBlend;
    public float runForwardBlend;
    public float swimCurrent;
    public float aiHearingAccurateness = 1f;
    public float capsuleCastRadius = 0.3f;
    public float capsuleExtendHeight = 1.8f;
    public float capsuleExtendHeightCharacteRadius = 0.35f;
    public float m_hangVerticalDistance = 1.6f;
    public float minClimbBodyCastDistance = 0.05f;
    public float _climbWallCastBodyCenter = 0.9f;
    public float _climbWallCastBodyRadius = 0.3f;
    public float _climbWallCastDistance = 0.5f;
    public float _rootMotionTurnSpeed = -1f;
    /// <summary>
    /// Real (unscaled) time when the slow motion ends; 0 means none is running.
    /// </summary>
    public float _timeSlowEnd;
    /// <summary>
    /// All bits set, so every layer by default.
    /// </summary>
    public int _layerWallClimbing = ~0;
    public int _layerMoveCheckHolding;
    public bool isActionHolding;
    public bool linearizeSwimAcceleration;
    public bool extendedTimeScaleCharacter;
    public bool isAI;
    public bool isUsingForwardMotion;
    public bool isUsingRightMotion;
    public bool isUsingLeftMotion;
    public bool windArmOn;
    public bool m_toggleWindArmCalled;
    public bool checkMoveAnimatorSpeed;
    public bool climbGrounded;
    public bool evenNotGrounded;
    public bool _rootMotionTurn;
    public bool _physicsPaused;
    public bool _ragdollGetUp;
    public PuppetRagdollState puppetRagdollState;
    public Vector2 m_desiredLocalPush;
    public Vector2 _desireMotorTurnDirection;
    public Vector3 capsuleExtendVector = new Vector3(0f, 1.8f, 0f);
    public Vector3 centerHeightVector = new Vector3(0f, 0.9f, 0f);
    public Vector3 climbStepOffset = new Vector3(0f, 0f, 0.3f);
    public Vector3 joystickCameraDirection;
    public Vector3 m_leftHandReach;
    public Vector3 m_rightHandReach;
    public Vector3 _nonClimbRayHit;
    /// <summary>
    /// One rate per type: a second AddMotorTurnRate of the same type replaces the first.
    /// UpdateMotorTurnRates empties it each time it runs.
    /// </summary>
    public Dictionary<MotorTurnRateType, float> _motorTurnRates = new Dictionary<MotorTurnRateType, float>();

    /// <summary>
    /// The surface type's enum position: Normal 0, Shallow 1, Deep 2, Ice 3.
    /// </summary>
    public int materialIndex { get { return (int)surfaceDetector.surfaceType; } }
    public Vector2 desireMotorTurnDirection { get { return _desireMotorTurnDirection; } }
    public Vector3 bodyPosition { get { return RealRoot.position; } }
    public Quaternion bodyRotation { get { return RealRoot.rotation; } }
    public Quaternion lookRotation { get { return Quaternion.LookRotation(RealRoot.forward, Vector3.up); } }
    /// <summary>
    /// Falls back to the player's own transform when no separate root is set; the body position and
    /// rotation properties read through it.
    /// </summary>
    public Transform RealRoot { get { return realObjectRoot != null ? realObjectRoot : transform; } }

    public Vector3 capsuleCenter
    {
        // Zero without a CharacterController; the component is looked up again on every read.
        get { CharacterController cc = GetComponent<CharacterController>(); return cc != null ? cc.center : Vector3.zero; }
    }

    public float capsuleHeight
    {
        get { CharacterController cc = GetComponent<CharacterController>(); return cc != null ? cc.height : 0f; }
    }

    partial void AwakeLocomotion()
    {
        locomotion._owner = this;
        // Footsteps play at the player itself unless another source was assigned.
        if (m_FootstepMasterAudio.source == null)
            m_FootstepMasterAudio.source = transform;
        // Actions are registered only when a ragdoll controller is already assigned at awake.
        if (ragdollController != null)
            AnimatorGenericAction.RegisterActions(GetComponent<Animator>(), ragdollController.transform);
    }

    partial void UpdateLocomotion()
    {
        // Unscaled time keeps the slowdown from stretching its own duration. The scale goes back
        // to 1, not to whatever it was before the slow began.
        if (_timeSlowEnd > 0f && Time.unscaledTime >= _timeSlowEnd)
        {
            _timeSlowEnd = 0f;
            Time.timeScale = 1f;
        }
    }

    public int GetDesireActionIndex() { return desiredActionIndex; }

    public void SetAnimatorInfo(AnimatorInfo inInfo)
    {
        currentAnimatorInfo = inInfo;
        // Entering GetUp also marks the ragdoll as getting up; other infos leave the ragdoll state
        // unchanged.
        if (inInfo == AnimatorInfo.GetUp)
            puppetRagdollState = PuppetRagdollState.GettingUp;
    }

    public void SetCapsuleCenter(Vector3 inCenter)
    {
        CharacterController cc = GetComponent<CharacterController>();
        if (cc != null)
            cc.center = inCenter;
    }

    public void SetCapsuleHeight(float inHeight)
    {
        CharacterController cc = GetComponent<CharacterController>();
        if (cc != null)
            cc.height = inHeight;
    }

    // Root motion turns the player; a speed below 0 turns at the animation's own speed.
    public void SetRootMotionTurn(bool inOn, float inSpeed)
    {
        _rootMotionTurn = inOn;
        _rootMotionTurnSpeed = inSpeed;
        locomotion.applyRootMotionRotation = inOn;
    }

    public void RootTurnTowards(Quaternion inDeltaRotation)
    {
        if (!_rootMotionTurn)
            return;
        Quaternion target = transform.rotation * inDeltaRotation;
        // A negative speed applies the whole delta at once; otherwise the turn is capped, for
        // example 90 degrees per second over a 0.02 s frame allows at most 1.8 degrees.
        transform.rotation = _rootMotionTurnSpeed < 0f ? target : Quaternion.RotateTowards(transform.rotation, target, _rootMotionTurnSpeed * Time.deltaTime);
    }

    public void TransistionToLocomotion(bool inForce = false)
    {
        // Already in Locmotion does nothing unless forced. Leaving clears _rootMotionTurn, which
        // stops RootTurnTowards.
        if (!inForce && currentAnimatorInfo == AnimatorInfo.Locmotion)
            return;
        SetAnimatorInfo(AnimatorInfo.Locmotion);
        _rootMotionTurn = false;
        if (m_animator != null)
            m_animator.SetTrigger("Locomotion");
    }

    public void TransitionToAction(AnimatorAction inAction)
    {
        // A null action is ignored and the animator info stays as it was.
        if (inAction == null)
            return;
        SetAnimatorInfo(AnimatorInfo.Action);
        TryAction = inAction;
    }

    public AnimatorAction GetCurrentStumbleAction() { return _currentStumbleAction; }

    public void SetStumbleStateInfo(Animator inAnimator, KeyValuePair<float, float> inPush)
    {
        // The pair's Key is the X push and its Value the Y push.
        inAnimator.SetFloat(animKeyStumbleX, inPush.Key);
        inAnimator.SetFloat(animKeyStumbleY, inPush.Value);
    }

    // Picks the stumble direction from the local push: forward, right, left or back.
    public void UpdateMotionFromPush(float inX, float inY)
    {
        // Equal sizes with positive Y count as forward: (0.5, 0.5) is forward, (0.6, 0.5) right,
        // (-0.6, 0.5) left. Any push with Y at or below zero that is not clearly sideways, such as
        // (0, -1) or (0.5, -0.5), leaves all three false, which reads as back.
        isUsingForwardMotion = inY > 0f && Mathf.Abs(inY) >= Mathf.Abs(inX);
        isUsingRightMotion = !isUsingForwardMotion && inX > 0f && Mathf.Abs(inX) > Mathf.Abs(inY);
        isUsingLeftMotion = !isUsingForwardMotion && inX < 0f && Mathf.Abs(inX) > Mathf.Abs(inY);
    }

    public void AddMotorTurnRate(MotorTurnRateType inType, float inRate) { _motorTurnRates[inType] = inRate; }

    public void UpdateMotorTurnRates()
    {
        // Each stored rate multiplies into the turn multiplier: Move 0.5 and Swim 0.8 give 0.4.
        // Clearing afterward means rates must be added again every frame to keep acting.
        foreach (float rate in _motorTurnRates.Values)
            locomotion.AddTurnRateMultiplier(rate);
        _motorTurnRates.Clear();
    }

    public void UseTimeSlow(float inDuration, float inScale)
    {
        // The scale changes now and UpdateLocomotion restores it after the duration in real
        // seconds; calling again replaces the end time instead of adding to it.
        _timeSlowEnd = Time.unscaledTime + inDuration;
        Time.timeScale = inScale;
    }

    public void SetWindArmOn(bool inOn)
    {
        windArmOn = inOn;
        // Marks that a change happened; the flag is not cleared here.
        m_toggleWindArmCalled = true;
    }

    public void PausePhysics()
    {
        _physicsPaused = true;
        velocity = Vector3.zero;
    }

    public void ResetNonClimbRayHit() { _nonClimbRayHit = Vector3.zero; }

    public void TransitionAnimState(string inStateName)
    {
        if (m_animator != null)
            m_animator.CrossFade(inStateName, 0.1f);
    }

    // Hands cannot reach: one of them is past its empty reach.
    public bool IsHandStuckFull(Quaternion inBodyRotation)
    {
        Vector3 body = bodyPosition;
        // The allowed reach is half of capsuleExtendHeight plus the wrist margin, by default 0.9 +
        // 0.15 = 1.05 m from the body position; one hand past it is enough to return true.
        float reach = capsuleExtendHeight * 0.5f + ikLedgeHangSetting.handHitMaximumPositionFromWrist;
        return Vector3.Distance(m_leftHandReach, body) > reach || Vector3.Distance(m_rightHandReach, body) > reach;
    }

    public void StartHangEmptyBlend() { SetIKWeight("HangEmptyBlend"); }
    public void StartHangMatchBlend() { SetIKWeight("HangMatchBlend"); }

    void SetIKWeight(string inTrigger)
    {
        if (m_animator != null)
            m_animator.SetTrigger(inTrigger);
    }

    public void SetRagdollController(RagdollController inRagdoll)
    {
        ragdollController = inRagdoll;
        // A non-null controller marks the ragdoll state as Ragdoll; null returns it to Animated.
        puppetRagdollState = inRagdoll != null ? PuppetRagdollState.Ragdoll : PuppetRagdollState.Animated;
    }

    public void ResetAdditiveStateInfo()
    {
        // Only the Addictive info falls back to Locmotion; any other info is left alone.
        if (currentAnimatorInfo == AnimatorInfo.Addictive)
            SetAnimatorInfo(AnimatorInfo.Locmotion);
    }

    public void StopRagdollGetup(bool inBlend)
    {
        // With a blend the PuppetMaster is disabled; without one it is enabled.
        _ragdollGetUp = false;
        puppetRagdollState = PuppetRagdollState.Animated;
        if (puppetMaster != null)
            puppetMaster.enabled = !inBlend;
    }
}

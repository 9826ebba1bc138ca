/*
 * Moves the player on the ground and through the air and places its IK targets. Each frame
 * UpdateMovement reads input and ground contact, counts down the capsule's timed limits, turns
 * toward any pending target, plays queued sounds, then moves the CharacterController by the
 * clamped target velocity plus impacts and filtered forces. The helper classes reach the player
 * through an _owner field that AwakeMovement sets, so it must run before they are used. State
 * changes go through RequestState, which records the previous state and fires an animator trigger
 * named after the new one. The climbing helpers place hands with the core's yaw-only rotation and
 * sphere casts toward where a hand would reach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;

// Moving on the ground and through the air: falls, jumps, glides, the IK effectors and the capsule.
public partial class Player
{
    /// <summary>
    /// Weights for one IK goal; the player keeps one per foot and per hand.
    /// </summary>
    [Serializable]
    public class EffectorPoser
    {
        public AvatarIKGoal effectorTarget;
        public float positionWeight = 1f;
        public float rotationWeight = 1f;
        public float invertWeight = 1f;
        public float invertPosWeight = 1f;
        public float invertRotWeight = 1f;
        public bool forceFeetPlanting;
    }

    [Serializable]
    public class LayoutDetail
    {
        /// <summary>
        /// All bits set, so every layer counts as climbable by default.
        /// </summary>
        public LayerMask climbableLayerMask = ~0;
        public bool enableHeadEffectorGroup = true;
        public bool enableHeadDirectionWeight;
    }

    /// <summary>
    /// Hand offsets turned by the core's yaw, and a leg offset pointing straight down.
    /// </summary>
    public struct YawVectors
    {
        public Vector3 leftHand;
        public Vector3 rightHand;
        public Vector3 leg;
    }

    // The character core turned only around world up, used to place hands and legs.
    [Serializable]
    public class CoreTransformDetail
    {
        /// <summary>
        /// Set by AwakeMovement; YawRotation reads the core through it.
        /// </summary>
        public Player _owner;

        public Quaternion YawRotation
        {
            get
            {
                // The core's forward with its vertical part removed; a core facing straight up or
                // down has nothing left, and identity is used instead.
                Vector3 forward = Vector3.ProjectOnPlane(_owner.characterCore.forward, Vector3.up);
                return forward.sqrMagnitude > 0.0001f ? Quaternion.LookRotation(forward, Vector3.up) : Quaternion.identity;
            }
        }

        public Vector3 right { get { return YawRotation * Vector3.right; } }

        public YawVectors TransformVectorsWithYawRotate(Vector3 inLeftHand, Vector3 inRightHand, float inLegHeight)
        {
            Quaternion yaw = YawRotation;
            // Only the hands are turned; the leg is always straight down, so a leg height of 1
            // gives (0, -1, 0).
            return new YawVectors { leftHand = yaw * inLeftHand, rightHand = yaw * inRightHand, leg = Vector3.down * inLegHeight };
        }
    }

    [Serializable]
    public class MovementHandler
    {
        public Vector3 velocity;
        [Tooltip("Fastest the handler lets the player move, 0 stops input movement")]
        public float maximumMagnitude = 6f;
        public bool enableLockXZ;

        /// <summary>
        /// Only horizontal speed is capped and vertical passes through: (6, -3, 8) with a maximum
        /// of 6 has horizontal length 10, scaled down to (3.6, -3, 4.8). The XZ lock zeroes
        /// horizontal movement before the cap.
        /// </summary>
        public Vector3 Clamp(Vector3 inVelocity)
        {
            Vector3 v = inVelocity;
            if (enableLockXZ)
                v.x = v.z = 0f;
            Vector3 flat = new Vector3(v.x, 0f, v.z);
            if (flat.magnitude > maximumMagnitude)
            {
                flat = flat.normalized * maximumMagnitude;
                v.x = flat.x;
                v.z = flat.z;
            }
            return v;
        }

        /// <summary>
        /// Lets `if (movementHandler)` test for a non-null handler.
        /// </summary>
        public static implicit operator bool(MovementHandler inHandler) { return inHandler != null; }
    }

    // The character controller's capsule and what it finds under it.
    [Serializable]
    public class ColliderExpanded
    {
        public Player _owner;
        public float defaultSlopeLimit = 45f;
        public float slopeLimit = 45f;
        public float heightDifference = 0.05f;
        public float offsetAtGround = 0.25f;
        public bool heightLocked;
        public int heightLockFrames;
        public int slopeLimitFrames;

        /// <summary>
        /// The ray starts offsetAtGround above the position and runs 2 × offset + heightDifference
        /// down: by default from 0.25 m above the feet to 0.3 m below them, against every layer.
        /// </summary>
        RaycastHit? GroundHit()
        {
            Transform t = _owner.transform;
            RaycastHit hit;
            if (Physics.Raycast(t.position + Vector3.up * offsetAtGround, Vector3.down, out hit, offsetAtGround * 2f + heightDifference))
                return hit;
            return null;
        }

        public bool IsOnGround()
        {
            CharacterController cc = _owner.characterController;
            // The controller's own grounded flag wins; the ray is the fallback for when it reports
            // not grounded.
            if (cc != null && cc.isGrounded)
                return true;
            return GroundHit().HasValue;
        }

        public Vector3 NormalOnGround()
        {
            RaycastHit? hit = GroundHit();
            // World up when the ray hits nothing.
            return hit.HasValue ? hit.Value.normal : Vector3.up;
        }

        public void SetHeightLock(bool inLock, int inFrames = 0)
        {
            heightLocked = inLock;
            // Zero frames means the lock stays until another call lifts it, since Tick only counts
            // down from a positive number.
            heightLockFrames = inFrames;
        }

        // Uses the given slope limit for a number of frames, then goes back to the default.
        public void SetSlopeLimit(float inLimit, int inFrames)
        {
            slopeLimit = inLimit;
            slopeLimitFrames = inFrames;
            if (_owner.characterController != null)
                _owner.characterController.slopeLimit = inLimit;
        }

        public void Tick()
        {
            // Counts down once per Tick: SetSlopeLimit(70, 3) returns to the default on the third
            // Tick. Zero frames keeps the given limit until another call changes it.
            if (slopeLimitFrames > 0 && --slopeLimitFrames == 0)
            {
                slopeLimit = defaultSlopeLimit;
                if (_owner.characterController != null)
                    _owner.characterController.slopeLimit = defaultSlopeLimit;
            }
            // A height lock set with 0 frames is never lifted by Tick.
            if (heightLocked && heightLockFrames > 0 && --heightLockFrames == 0)
                heightLocked = false;
        }
    }

    // Forces, impacts and stamina pausing applied to the player's body.
    [Serializable]
    public partial class RigidbodyExpanded
    {
        public Player _owner;
        public float groundSpeed;
        public bool staminaPaused;
        public Vector3 impact;
        [Tooltip("How fast an impact fades, per second")]
        public float impactDamping = 5f;
        public Vector3 filteredForce;
        public float filteredForceTime;

        public void AddImpact(Vector3 inDirection, float inForce)
        {
            // Impacts add up, so two hits in one frame push with their sum.
            impact += inDirection * inForce;
        }

        // A force that overrides control for a while (a slide with no control).
        public void AddMasterFilteredForce(Vector3 inForce, float inTime)
        {
            // Replaces any earlier filtered force and its time rather than adding to them.
            filteredForce = inForce;
            filteredForceTime = inTime;
        }

        public void PauseStamina() { staminaPaused = true; }
        public void UnpauseStamina() { staminaPaused = false; }

        public Vector3 Tick(float inDeltaTime)
        {
            // The impact before damping is returned, then it fades by a lerp each tick: damping 5
            // at dt 0.02 removes 10% per tick, and dt × damping of 1 or more clears it at once.
            Vector3 move = impact;
            impact = Vector3.Lerp(impact, Vector3.zero, impactDamping * inDeltaTime);
            if (filteredForceTime > 0f)
            {
                // The tick that runs the time below zero still adds the force, so 0.01 s left with
                // a 0.02 s tick adds it once more.
                filteredForceTime -= inDeltaTime;
                move += filteredForce;
            }
            return move;
        }
    }

    [Serializable]
    public class GlidingDetail
    {
        public float glideTime;
        public bool gliding;

        /// <summary>
        /// Starts a fresh glide: the timer goes to zero and gliding is set, not cleared.
        /// </summary>
        public void ResetGliding()
        {
            glideTime = 0f;
            gliding = true;
        }
    }

    [Serializable]
    public class MovementDetail
    {
        public Vector3 lastDirectionVector = Vector3.forward;
        public Vector3 localSpaceHeadingDirection;
    }

    // The landing spot effect shown while falling.
    [Serializable]
    public class Forecast
    {
        public GameObject effect;

        public void DeleteEffect()
        {
            // The reference is cleared whether or not an effect existed.
            if (effect != null)
                Destroy(effect);
            effect = null;
        }
    }

    [Serializable]
    public class GameModeControl
    {
        public bool climbAllowed = true;

        public bool CanTryClimb() { return climbAllowed; }
    }

    [Serializable]
    public class TerrainResult
    {
        public int soundBits;
    }

    [Serializable]
    public class TerrainTypeTracker
    {
        public TerrainResult finalResult = new TerrainResult();
    }

    // A sound event that can be dropped before it finishes.
    [Serializable]
    public class DelayedAudioEvent
    {
        public PlaySoundResult sound;
        public bool voided;

        public void VoidLaterCoroutine(bool inStopNow)
        {
            voided = true;
            // Always marks the event void; the playing variation is stopped only when asked to
            // stop now and one exists.
            if (inStopNow && sound != null && sound.ActingVariation != null)
                sound.ActingVariation.Stop();
        }
    }

    [Serializable]
    public class ManagerHub
    {
        public List<object> managers = new List<object>();

        public T GetManager<T>()
        {
            // The first manager in insertion order that is a T, or the type's default (null for
            // classes) when none is.
            return managers.OfType<T>().FirstOrDefault();
        }
    }

    [Header("Movement")]
    public Transform characterCore;
    public CoreTransformDetail characterCoreTransformDetail = new CoreTransformDetail();
    public CharacterController characterController;
    public MovementHandler movementHandler = new MovementHandler();
    public ColliderExpanded colliderExpanded = new ColliderExpanded();
    public RigidbodyExpanded rigidbodyExpanded = new RigidbodyExpanded();
    public LayoutDetail layoutDetail = new LayoutDetail();
    /// <summary>
    /// One poser each for the left foot, right foot, left hand and right hand, all at full weight.
    /// </summary>
    public EffectorPoser[] effectorPosers =
    {
        new EffectorPoser { effectorTarget = AvatarIKGoal.LeftFoot },
        new EffectorPoser { effectorTarget = AvatarIKGoal.RightFoot },
        new EffectorPoser { effectorTarget = AvatarIKGoal.LeftHand },
        new EffectorPoser { effectorTarget = AvatarIKGoal.RightHand }
    };
    public EffectorAction.TargetDetail LeftHandTargetDetail = new EffectorAction.TargetDetail();
    public EffectorAction.TargetDetail rightHandTargetDetail = new EffectorAction.TargetDetail();
    public EffectorAction.TargetDetail LeftFootTargetDetail = new EffectorAction.TargetDetail();
    public EffectorAction.TargetDetail rightFootTargetDetail = new EffectorAction.TargetDetail();
    public GlidingDetail glidingDetail = new GlidingDetail();
    public MovementDetail m_movementDetail = new MovementDetail();
    public Forecast m_forecast = new Forecast();
    public GameModeControl gameModeContoroller = new GameModeControl();
    public TerrainTypeTracker actorTerrainType = new TerrainTypeTracker();
    public DelayedAudioEvent lastAudioEvent3;
    public ManagerHub manager = new ManagerHub();
    public FSMBehavior[] fsmBehavior = new FSMBehavior[0];
    public EnumCharacterState currentFSMState;
    public EnumCharacterState m_previousState;
    /// <summary>
    /// Sounds queued here are played and emptied by the next UpdateMovement.
    /// </summary>
    public List<PoolNames.MasterAudioSound> _soundPlayQueue = new List<PoolNames.MasterAudioSound>();

    public Transform cloakAttachBone;
    public Transform windOverrideOrigin;
    public Transform sneakyMoverRef;
    public Transform leftHandBone;
    public Transform rightHandBone;

    public Vector3 targetVelocity;
    public Vector3 cachedVelocity;
    public Vector3 crouchPendulumVelocity;
    public Vector3 climbLeftHandOriginal = new Vector3(-0.3f, 1.6f, 0.3f);
    public Vector3 climbRightHandOriginal = new Vector3(0.3f, 1.6f, 0.3f);
    public Vector3 defaultSphereCast = new Vector3(0f, 0f, 0.5f);
    public Vector3 sphereCast = new Vector3(0f, 0f, 0.35f);
    public Vector3 m_lastHandAttachPosition;

    public int crouchPendulumFrameCount;
    public int fallCatchFrameCount;
    public float ignoreReleaseClimb;
    public float timeInFall;
    public float failSafeTime;
    public float stateTime;
    public float clothInertiaMult = 1f;
    public float handAngleAdjustment;
    public float slideAngle = 50f;
    public float jumpStraightForwardMagnitude = 4f;
    public float maxClimbDistance = 1.5f;
    public float defaultClimbYOffset;
    public float climbLegHeight = 1f;
    public float defaultClimbExtendedMaximumYDistanceDouble = 2f;
    public float customSphereCastYMinusOffset;
    public float customSphereCastClimbBackwardAdditionalDistance;
    public float maxFallTimeForSound;
    public float _ignoreFootEffectorTime;
    [Tooltip("How fast the player turns toward a target, degrees per second")]
    public float turnSpeed = 720f;
    [Tooltip("The speed that counts as full speed for the normalized velocity")]
    public float maxSpeed = 10f;
    /// <summary>
    /// Null means no pending turn; UpdateMovement clears it once the turn finishes.
    /// </summary>
    public Quaternion? _turnTarget;

    public bool enableGroundHandling = true;
    public bool enableMomentumFall = true;
    public bool invalidateClimbWhenReaching = true;
    public bool turnOffVelocitySmoothing;
    public bool canEnucySound;
    public bool hasClimbedSideSwing;
    public bool waitSnapToEffecotr;
    public bool enableAfterIKMove = true;
    public bool wallSpeedBoost;
    public bool jumpFlippedMissionPass;
    public bool canCastShadow = true;
    public bool isSidePushFalling;
    public bool isSwimming;
    public bool isGrounded;
    public bool wasTryingToMove;
    public bool enableLerpFallVelocity = true;
    public bool disableOnTryClimb;
    public bool _ignoreHandEffector;
    public bool _lockHandEffector;
    public bool _forcedCharacterHeight;
    /// <summary>
    /// The capsule height saved at awake, which TryUnforceCharacterHeight restores.
    /// </summary>
    public float _originalCharacterHeight;

    // The hub hands the character's passive system to the state behaviours that its data was made with.
    public override void PreAwake()
    {
        base.PreAwake();
        // The passive system is added after the base PreAwake has run.
        manager.managers.Add(_data.PassiveSystem);
    }

    // Once the state behaviours have their player, the fall catch gets the hand targets it sends the hands to.
    partial void AwakeStateBehaviours()
    {
        // Without an animator the fall catch behaviours keep their targets unset.
        if (m_animator == null)
            return;
        // Each fall catch behaviour gets its own new pair of hand targets.
        foreach (FallCatchBehavior fallCatch in m_animator.GetBehaviours<FallCatchBehavior>())
        {
            fallCatch.LeftHandTarget = NewHandTarget("FallCatchLeftHand");
            fallCatch.RightHandTarget = NewHandTarget("FallCatchRightHand");
        }
    }

    EffectorAction.TargetDetail NewHandTarget(string inName)
    {
        var target = new EffectorAction.TargetDetail();
        target.Init(inName, transform);
        return target;
    }

    partial void AwakeMovement()
    {
        characterCoreTransformDetail._owner = this;
        colliderExpanded._owner = this;
        rigidbodyExpanded._owner = this;
        // Without an assigned core, yaw and wall checks use the player's own transform.
        if (characterCore == null)
            characterCore = transform;
        if (characterController == null)
            characterController = GetComponent<CharacterController>();
        // Read only once here, so a height changed at runtime before awake ends becomes the one
        // restored later.
        if (characterController != null)
            _originalCharacterHeight = characterController.height;
    }

    partial void UpdateMovement()
    {
        float dt = Time.deltaTime;
        wasTryingToMove = GetIsTryingToMove();
        isGrounded = colliderExpanded.IsOnGround();
        // Seconds spent off the ground; any grounded frame resets it to zero.
        timeInFall = isGrounded ? 0f : timeInFall + dt;
        if (_ignoreFootEffectorTime > 0f)
            _ignoreFootEffectorTime -= dt;
        // Counts down the slope-limit and height-lock frames once per frame.
        colliderExpanded.Tick();

        if (_turnTarget.HasValue)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, _turnTarget.Value, turnSpeed * dt);
            // Within half a degree the target is dropped. At 720 degrees per second and 0.02 s
            // frames the turn is 14.4 degrees a frame, so a 90 degree turn takes about 7 frames.
            if (Quaternion.Angle(transform.rotation, _turnTarget.Value) < 0.5f)
                _turnTarget = null;
        }

        // Every queued sound plays once at the player's transform; null ones and those with
        // playSound off are skipped but still removed by the Clear.
        foreach (PoolNames.MasterAudioSound sound in _soundPlayQueue)
        {
            if (sound != null && sound.playSound)
                MasterAudio.PlaySound3DAtTransform(sound.group.ToString(), transform);
        }
        _soundPlayQueue.Clear();

        // Holds the velocity from before this frame's move.
        cachedVelocity = velocity;
        // Only the target velocity is clamped; impact and filtered force are added after, so the
        // move can exceed maximumMagnitude. The sum is per second and scaled by dt below.
        Vector3 move = movementHandler.Clamp(targetVelocity) + rigidbodyExpanded.Tick(dt);
        // Nothing moves without an enabled controller or when the sum is zero.
        if (characterController != null && characterController.enabled && move.sqrMagnitude > 0f)
            characterController.Move(move * dt);
    }

    public ClimbBehavior climbBehavior { get { return m_animator != null ? m_animator.GetBehaviour<ClimbBehavior>() : null; } }
    /// <summary>
    /// Speed over maxSpeed clamped to 0..1: 5 at maxSpeed 10 gives 0.5, 15 gives 1, and a maxSpeed
    /// of 0 gives 0.
    /// </summary>
    public float VelocityNormalized { get { return maxSpeed > 0f ? Mathf.Clamp01(velocity.magnitude / maxSpeed) : 0f; } }

    partial void RequestTurnStop() { _turnTarget = null; }

    public bool IsFalling() { return currentFSMState == EnumCharacterState.Fall; }

    public Vector3 GetCenter()
    {
        // The capsule center in world space, or 1 m above the position without a controller.
        return characterController != null ? transform.TransformPoint(characterController.center) : transform.position + Vector3.up;
    }

    public bool GetIsTryingToMove() { return InputAxis.sqrMagnitude > 0f; }
    /// <summary>
    /// Full forward input, as if the stick were pushed up.
    /// </summary>
    public void SetInputAxisStickRunning() { _inputAxis = Vector2.up; }
    /// <summary>
    /// The direction's x and z become the axis x and y; its y is dropped.
    /// </summary>
    public void SetInputAxisLocalDirection(Vector3 inLocalDirection) { _inputAxis = new Vector2(inLocalDirection.x, inLocalDirection.z); }

    public bool IsOnWall()
    {
        // A 0.6 m ray forward from 1 m above the core, against the climbable layers.
        return Physics.Raycast(characterCore.position + Vector3.up, characterCore.forward, 0.6f, layoutDetail.climbableLayerMask);
    }

    public void SetIgnoreAndLockHandEffector(bool inIgnore = true, bool inLock = true)
    {
        _ignoreHandEffector = inIgnore;
        _lockHandEffector = inLock;
    }

    // Feet follow the animation, not the ground, for the given seconds.
    public void SetIgnoreFootEffector(float inTime)
    {
        _ignoreFootEffectorTime = inTime;
    }

    public void TurnToFaceTarget(Quaternion inRotation, bool inYawOnly)
    {
        if (inYawOnly)
            inRotation = Quaternion.Euler(0f, inRotation.eulerAngles.y, 0f);
        _turnTarget = inRotation;
    }

    public void AddMasterAudioSoundToPlayQueue(PoolNames.MasterAudioSound inSound)
    {
        if (inSound != null)
            _soundPlayQueue.Add(inSound);
    }

    public void TrySetMaxFallTimeForSound(float inTime)
    {
        // Only ever raises the stored time; a shorter time is ignored.
        maxFallTimeForSound = Mathf.Max(maxFallTimeForSound, inTime);
    }

    public AnimatorStateInfo GetAnimatorStateInfo(int inLayer)
    {
        // A default state info when there is no animator.
        return m_animator != null ? m_animator.GetCurrentAnimatorStateInfo(inLayer) : default(AnimatorStateInfo);
    }

    // Moves the character state machine to another state through its animator trigger.
    public void RequestState(EnumCharacterState inState)
    {
        // Asking for the current state does nothing: no trigger fires and the previous state stays
        // as it was.
        if (currentFSMState == inState)
            return;
        m_previousState = currentFSMState;
        currentFSMState = inState;
        if (m_animator != null)
            m_animator.SetTrigger(inState.ToString());
    }

    public void TryPendulum() { RequestState(EnumCharacterState.Pendulum); }
    /// <summary>
    /// Needs the player grounded unless forced.
    /// </summary>
    public void TryGroundLeap(bool inForce) { if (inForce || isGrounded) RequestState(EnumCharacterState.GroundLeap); }
    /// <summary>
    /// Gliding is cleared before the Fall request.
    /// </summary>
    public void TryUngliding() { glidingDetail.gliding = false; RequestState(EnumCharacterState.Fall); }

    public void TryToClimb(float inAxisY)
    {
        // The vertical input is set before the state request, for the climb to read.
        _inputAxis.y = inAxisY;
        RequestState(EnumCharacterState.Climb);
    }

    public void TryRange(float inDelay, bool inTestOnly)
    {
        // Range is requested only outside a test, with no remaining delay, and when fsmBehavior is
        // longer than Range's index 7, that is at least 8 entries.
        if (!inTestOnly && inDelay <= 0f && fsmBehavior.Length > (int)EnumCharacterState.Range)
            RequestState(EnumCharacterState.Range);
    }

    public void TryUnforceCharacterHeight()
    {
        // Does nothing unless a height was forced; the controller then goes back to the height
        // saved at awake.
        if (!_forcedCharacterHeight)
            return;
        _forcedCharacterHeight = false;
        if (characterController != null)
            characterController.height = _originalCharacterHeight;
    }

    public Vector3 GetLastHandAttachPosition() { return m_lastHandAttachPosition; }

    public Transform GetClimbingAttachPoint()
    {
        return _climbAttachPoint;
    }

    // A hand bone, -1 left and 1 right, or the point between the hands for other values.
    public Transform GetHandCenterForRetargetingOnHandTransformOnlyForAnimation(float inSide)
    {
        // A side of 0, or a side whose bone is missing, returns characterCore.
        if (inSide < 0f && leftHandBone != null)
            return leftHandBone;
        if (inSide > 0f && rightHandBone != null)
            return rightHandBone;
        return characterCore;
    }

    // The hand bone placed where the hand would reach from its original offset.
    public Transform GetHandTargetForRetargetingOnHandTransform(AvatarIKGoal inGoal, Vector3 inOriginal, float inYOffset, Vector3 inUp, Vector3 inPosition = default(Vector3))
    {
        // Every goal except LeftHand uses the right hand bone; without that bone the core is
        // returned and nothing moves.
        Transform hand = inGoal == AvatarIKGoal.LeftHand ? leftHandBone : rightHandBone;
        if (hand == null)
            return characterCore;
        // A zero position means the player's position, so a world origin of exactly zero cannot be
        // given.
        Vector3 origin = inPosition == default(Vector3) ? transform.position : inPosition;
        // The bone itself is moved. With the core facing +Z, climbRightHandOriginal (0.3, 1.6,
        // 0.3), a y offset of 0.2 and world up, it lands at origin + (0.3, 1.8, 0.3).
        hand.position = origin + characterCoreTransformDetail.YawRotation * inOriginal + inUp * inYOffset;
        return hand;
    }

    public bool CanTryToClimbHand(Vector3 inOriginal, float inYOffset, Quaternion inRotation, Vector3 inPosition, out EffectorAction.TargetDetail outTarget)
    {
        // The out target is always a new empty detail; the overlap sphere's radius is sphereCast's
        // length, 0.35 by default.
        outTarget = new EffectorAction.TargetDetail();
        Vector3 handPoint = inPosition + inRotation * inOriginal + Vector3.up * inYOffset;
        return Physics.CheckSphere(handPoint, sphereCast.magnitude, layoutDetail.climbableLayerMask);
    }

    // Casts from the body toward where the hand reaches and reports the climbable point found.
    public bool TryFindNearestEffector(AvatarIKGoal inGoal, Vector3 inOriginal, float inYOffset, Vector3 inCenter, float inCenterDistanceSqr, float inCastRadius, bool inCanClimbOnSelf, LayerMask inLayerMask,
        ref EffectorAction.TargetDetail ioHand, ref EffectorAction.TargetDetail ioReferenceHand, ref EffectorAction.TargetDetail ioTemporaryHand, ref EffectorAction.TargetDetail ioParent,
        ref EffectorAction.TargetDetail ioParentHand, ref EffectorAction.TargetDetail ioOther, ref Vector3 ioPoint, ref float ioDistance, ref Vector3 ioNormal, ref Vector4 ioVariance,
        float inReach, bool inGrounded, bool inDisable, float inYMinusOffset, float inBackwardDistance, bool inCheckBelow, bool inTestOnly)
    {
        // When disabled it fails and leaves every ref value untouched.
        if (inDisable)
            return false;
        RaycastHit hit;
        // The hand's height offset is lowered by inYMinusOffset before casting.
        if (!CastTowardHandReach(inOriginal, inYOffset - inYMinusOffset, inCenter, inBackwardDistance, inCastRadius, inReach, inCanClimbOnSelf, inLayerMask, out hit))
            return false;
        // A test-only call reports the hit without writing it back; otherwise point, normal and
        // distance come from the hit, and the point is kept as the last hand attach position.
        if (!inTestOnly)
        {
            ioPoint = hit.point;
            ioNormal = hit.normal;
            ioDistance = hit.distance;
            m_lastHandAttachPosition = hit.point;
        }
        return true;
    }

    // The sphere cast from the center (stepped back along the reach) toward where the hand reaches; a hit on the player's
    // own body does not count unless it may be climbed.
    bool CastTowardHandReach(Vector3 inOriginal, float inYOffset, Vector3 inCenter, float inBackwardDistance, float inCastRadius, float inReach,
        bool inCanClimbOnSelf, LayerMask inLayerMask, out RaycastHit outHit)
    {
        // The reach is the yaw-turned hand offset raised by the y offset, measured from the given
        // center.
        Vector3 reach = characterCoreTransformDetail.YawRotation * inOriginal + Vector3.up * inYOffset;
        // The cast starts behind the center, against the reach, and its length adds that distance
        // back with the extra reach: reach length 1, inReach 0.5 and a backward distance of 0.2
        // start 0.2 behind and cast 1.7.
        Vector3 start = inCenter - reach.normalized * inBackwardDistance;
        // The radius is kept at 0.01 or more.
        if (!Physics.SphereCast(start, Mathf.Max(0.01f, inCastRadius), reach.normalized, out outHit, reach.magnitude + inReach + inBackwardDistance, inLayerMask))
            return false;
        // The cast stops at its first hit, so a hit on the player's own body fails the whole call
        // unless climbing on self is allowed; a hit with no transform is accepted.
        return inCanClimbOnSelf || outHit.transform == null || !outHit.transform.IsChildOf(transform);
    }
}

/// <summary>
/// RequestState uses these names as animator trigger names, and TryRange compares Range's value (7)
/// with the fsmBehavior length.
/// </summary>
public enum EnumCharacterState
{
    None,
    Locomotion,
    Fall,
    Climb,
    Glide,
    GroundLeap,
    Pendulum,
    Range,
    Swim,
    Biking
}

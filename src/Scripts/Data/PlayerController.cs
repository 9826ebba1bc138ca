/*
 * Keeps the player's locomotion state: the active simulation mode with a change event, grounding
 * and sliding flags, and the AttachPoint the player is riding on. Awake caches the components
 * under the first child and allocates the native raycast buffers, which OnDestroy releases. Each
 * frame, Follow carries the root along with the followed point's movement, and GravityAndSliding
 * builds one move vector from the current mode and applies it through Move. EnsureAttachPoint
 * picks which attach effector to follow. AddAttachVelocity and UpdateEffectorAttachPoints share a
 * five-slot ring buffer of attach velocities. LateUpdate then eases the controller height and
 * syncs it with the capsule.
 */
using Unity.Collections;
using UnityEngine;
using DG.Tweening;
using RootMotion.FinalIK;
using System;
using System.Collections.Generic;
using System.Linq;
using TalneRex.Objects;
using TalneRex.Data;

/// <summary>
/// Our personal player controller that tracks the simulation type, grounding, sliding and attach point velocities.
/// Also calculate PlayerData filters for is adjacent to ground or water.
/// </summary>
public partial class PlayerController : MonoBehaviour
{
    /// <summary>
    /// The player simulation we are going to use
    /// </summary>
    public enum SimulationType
    {
        /// <summary>
        /// GravityAndSliding gives only InAir and GrapplingPull their own branch. Every other value
        /// falls through to the water branch or to the climbing/walking branch.
        /// </summary>
        Walk,
        Climb,
        InAir,
        Disabled,
        Swim,
        GrapplingPull,
        DisabledWithCollision,
    }

    /// <summary>
    /// Handlers are stored in a private delegate that starts as an empty delegate. The
    /// CurrentSimulation setter can therefore invoke it without a null check.
    /// </summary>
    public event Action<SimulationType> onSimulationChange
    {
        add { _onSimulationChange += value; }
        remove { _onSimulationChange -= value; }
    }

    /// <summary>
    /// _lastGrabbedFrame at or below this value means no grab is recorded. EnsureAttachPoint
    /// searches for a new attach point only in that state.
    /// </summary>
    public const int InvalidFrame = 0;
    public const float CastDownOffset = 0.8f;
    /// <summary>
    /// Default turning speed used by SetRotation when a non-instant rotation is requested without a
    /// speed.
    /// </summary>
    public const float DefaultRotateSpeed = 300.0f;
    /// <summary>
    /// Number of slots in the attach velocity ring buffers. UpdateEffectorAttachPoints wraps
    /// _attachIndex modulo this value.
    /// </summary>
    public const int StoreVelocityCount = 5;

    [Tooltip("Which Character Controller prefab we want to use.")]
    public CharacterController controllerPrefab;

    [Tooltip("What's the capsule collider center when you stand, falling, grappling pull and swimming")]
    public Vector3 regularCapsuleCenter;

    [Tooltip("What's the capsule collider height when you stand, falling, grappling pull and swimming")]
    public float regularCapsuleHeight;

    [Tooltip("What's the capsule collider center when you climb")]
    public Vector3 climbCapsuleCenter;

    [Tooltip("What's the capsule collider height when you climb")]
    public float climbCapsuleHeight;

    [Tooltip(
        "Max Step is a measure of how far the feet will move up or down to stick to the ground. Higher is more. This applies when NOT in No Control Sliding.")]
    public float grounderMaxStep;

    [Tooltip("Character Controller Slope Limit Default")]
    public float controllerSlopeLimit;

    [Tooltip("Character Controller Step Offset Default")]
    public float controllerStepOffset;

    [Header("Crouch")]
    [Tooltip("Crouch character controller height")]
    public float crouchHeight;

    [Header("Turning")]
    [Tooltip("Fast turn speed for moving on ground.")]
    public float fastAngularSpeed;

    [Header("Falling")]
    [Tooltip("The cast down distance we want to determine we are grounded and following the deforming physics or not")]
    public float groundedDistance;

    public AnimationCurve groundedDistanceBasedOnVelocity;

    [Tooltip("animator parameter for is grounded or not")]
    public AnimatorParameter animParameterIsGrounded;

    [Tooltip(
        "If the player average velocity is higher than this when falling, then we will lerp the average velocity to this value")]
    public float airResistSpeed;

    [Tooltip("How fast we want to lerp the average velocity to air resist speed")]
    public float lerpAirResistSpeed;

    [Header("Sliding")]
    [Tooltip("animator parameter for is sliding or not")]
    public AnimatorParameter animParameterIsSliding;

    [Tooltip("If lower than this we will bring animation move delta to 0")]
    public float autoSlideDot;

    [Tooltip("lower than this but higher than autoslidedot, the players speed will scale down by lowering animation move delta.")]
    public float scaleSpeedDot;

    [Tooltip(
        "how far to cast down to check slope, minimum.  The cast distance scales with speed because at greater speeds you are more likely to slide")]
    public float minSlopeCheckCastDistance;

    [Tooltip(
        "how far to cast down to check slope, maximum.  The cast distance scales with speed because at greater speeds you are more likely to slide")]
    public float maxSlopeCheckCastDistance;

    [Tooltip(
        "how slow the player is moving to use min slope check.  The cast distance scales with speed because at greater speeds you are more likely to slide")]
    public float minSlopeCheckEstimatedVelocity;

    [Tooltip(
        "how fast the player is moving to use max slope check.  The cast distance scales with speed because at greater speeds you are more likely to slide")]
    public float maxSlopeCheckEstimatedVelocity;

    [Tooltip("The weakest amount to multiply animation move delta")]
    public float lowestSpeedDeltaMult;

    [Tooltip("If animation move delta is less than this go into a no control slide")]
    public float autoSlideThreshold;

    [Tooltip("How fast the player regains traction after a no control slide.")]
    public float wasNoControlSlidingRegainTractionSpeed;

    [Tooltip(
        "When surface angle is lower than this and in a no control slide, the player will start to regain traction quick using regainTractionQuickSpeed")]
    public float slidingNoControlMinThreshold;

    [Tooltip("Smoothly change sliding speed over time, higher = faster.")]
    public float regainTractionSpeed;

    [Tooltip("Smoothly change sliding speed over time, higher = faster.")]
    public float regainTractionQuickSpeed;

    [Tooltip(
        "Max Step is a measure of how far the feet will move up or down to stick to the ground. Higher is more. This applies only when No Control Sliding.")]
    public float noControlSlidingGrounderMaxStep;

    [Tooltip("A clamped max speed to sliding.")]
    public float maxNoControlSlidingSpeed;

    [Header("Sliding Surface Type No Control Angles")]
    [Tooltip("At what angle we go into a no control slide on this surface type")]
    public float rockSlidingAngle;

    [Tooltip("At what angle we go into a no control slide on this surface type")]
    public float iceSlidingAngle;

    [Tooltip("At what angle we go into a no control slide on this surface type")]
    public float furSlidingAngle;

    [Tooltip("At what angle we go into a no control slide on this surface type")]
    public float deepSnowSlidingAngle;

    [Tooltip("At what angle we go into a no control slide on this surface type")]
    public float woodSlidingAngle;

    [Tooltip("At what angle we go into a no control slide on this surface type")]
    public float waterSlidingAngle;

    [Tooltip("How fast is a no control slide on this surface type")]
    public float rockSlidingMult;

    [Tooltip("How fast is a no control slide on this surface type")]
    public float iceSlidingMult;

    [Tooltip("How fast is a no control slide on this surface type")]
    public float furSlidingMult;

    [Tooltip("How fast is a no control slide on this surface type")]
    public float deepSnowSlidingMult;

    [Tooltip("How fast is a no control slide on this surface type")]
    public float woodSlidingMult;

    [Tooltip("How fast is a no control slide on this surface type")]
    public float waterSlidingMult;

    [Tooltip("While holding in the direction of the slide how much to reduce from the sliding multiplier")]
    public float slowSlideAmount;

    [Header("Attach Animation Inheritance")]
    [Tooltip(
        "The scale for how much velocity we want to inheritance from previous player animation when we just start falling")]
    public float attachPlayerAnimVelocityScale;

    [Tooltip("The max amount of player attached velocity when being thrown to In Air.")]
    public float attachVelocityClamp;

    [Header("Error Fixing")]
    public bool forceControllerAboveTerrain;
    public float errorDistanceLimit;

    /// <summary>
    /// Reset to zero on teleport and on every frame of the climbing/walking branch of
    /// GravityAndSliding.
    /// </summary>
    public float _slidingSpeed;
    public float _wasSlidingRegainTractionScale;
    public float _slidingIncreaseAdd;
    /// <summary>
    /// Backing delegate for onSimulationChange. The empty initial delegate keeps it non-null once
    /// external handlers are removed.
    /// </summary>
    Action<SimulationType> _onSimulationChange = delegate { };
    public float _windDragMultiplier;

    /// <summary>
    /// The first child of this transform. Awake looks up the controller, rigidbody, capsule and
    /// grounder beneath it, and SetPosition and SetRotation move it separately from the root.
    /// </summary>
    public Transform _cacheForm;
    public CharacterController _cacheController;
    public Rigidbody _cacheRigidbody;
    public CapsuleCollider _cacheCapsule;
    public Player _player;
    public RaycastHit _hit;
    public MeshCollision _triggerMeshCollision;
    /// <summary>
    /// The AttachPoint whose transform the player follows. While it is set, GroundedHitObject
    /// reports its transform instead of the raycast hit.
    /// </summary>
    public AttachPoint _following;
    public Vector3 _lastEstimatedVelPos;
    public float _rotationSpeed;
    public bool _hasTargetRotation;
    public Quaternion _targetRotation;
    public OmniCollision _omniCollision;
    public Vector3 _omniCollisionDelta;
    public bool _useGravity;
    public float _extraGroundCheckFromClimb;

    public const int TotalGroundRaycast = 8;
    /// <summary>
    /// Persistent native buffers sized TotalGroundRaycast. They are allocated in Awake and must be
    /// disposed in OnDestroy, or the allocation leaks.
    /// </summary>
    public NativeArray<RaycastHit> _results;
    public NativeArray<RaycastCommand> _commands;

    public GrounderFBBIK _grounder;
    public bool _dynamicBoneVelocityAdjustment;
    public SimulationType _currentSimulation;
    public bool _isGrounded;
    public Vector3 _estimatedVelocityDamp;
    public Vector3 _estimatedVelocity;
    public bool _recordEffectorVelocity;
    /// <summary>
    /// Every AttachPoint under this object, including the root, gathered once in Awake.
    /// EnsureAttachPoint scans this array in order.
    /// </summary>
    public AttachPoint[] _attachEffectors;
    public int _attachIndex;
    /// <summary>
    /// Ring buffer of StoreVelocityCount slots indexed by _attachIndex. It is empty until the
    /// RecordEffectorVelocity setter fills it with zeros.
    /// </summary>
    public List<Vector3> _attachVelocities;
    public Vector3 _attachVelocity;
    public Vector3 _attachVelocityDelta;
    public List<Vector3> _attachNoAnimVelocities;
    public Vector3 _attachNoAnimVelocity;
    /// <summary>
    /// Time.frameCount of the last grab, or InvalidFrame when EnsureAttachPoint may pick a new
    /// attach point.
    /// </summary>
    public int _lastGrabbedFrame;
    public Vector3 _lastGrabbedPosition;
    public Transform _grabbedAttachTransform;
    public bool _isGroundedOnTerrain;
    public List<Vector3> _tempSlops;
    public Vector3 _groundedSlope;
    public Vector3 _slidingOffset;
    public bool _userSlowingSlide;
    public bool _reverseSlide;
    public bool _noControlSlide;
    public float _delayNoControlSlideCurrent;
    public float _delayNoControlSlide;
    public Vector3 _forceVelocity;
    public Vector3 _fallInitVelocity;
    public float _fallInitVelocityTime;
    /// <summary>
    /// Height that LateUpdate moves the character controller toward. It starts at
    /// regularCapsuleHeight and is raised only during a no-control slide.
    /// </summary>
    public float _cacheControllerTargetHeight;
    public PlayerData _playerData;

    /// <summary>
    /// Get the cached character controller.
    /// </summary>
    public CharacterController CharacterController
    {
        get { return _cacheController; }
    }

    /// <summary>
    /// Cached rigidbody, this might grow null in time as we need to remove the rigidbody from the player completely.
    /// </summary>
    public Rigidbody CacheRigidbody
    {
        get { return _cacheRigidbody; }
    }

    /// <summary>
    /// Since the player collider switches between capsule and mesh collider in climb mode, this helps the game manager to understand
    /// clamp cinemachine correctly.
    /// </summary>
    public MeshCollision TriggerMeshCollision
    {
        set { _triggerMeshCollision = value; }
    }

    /// <summary>
    /// Are we turning in other words
    /// </summary>
    public bool HasTargetRotation
    {
        get { return _hasTargetRotation; }
        set { _hasTargetRotation = value; }
    }

    /// <summary>
    /// What's last recorded target rotation
    /// </summary>
    public Quaternion TargetRotation
    {
        get { return _targetRotation; }
    }
    
    /// <summary>
    /// Does what we are following exists?
    /// </summary>
    public bool IsFollow
    {
        get { return _following != null; }
    }

    /// <summary>
    /// Cached grounder FBBIK
    /// </summary>
    public GrounderFBBIK Grounder
    {
        get { return _grounder; }
    }

    public SimulationType CurrentSimulation
    {
        get { return _currentSimulation; }
        set 
        {
            // The event is raised only when the value actually changes, so assigning the same mode
            // twice notifies listeners once.
            if (_currentSimulation != value)
            {
                _currentSimulation = value;
                _onSimulationChange(_currentSimulation); //<- tell attachers listening
            }
        }
    }

    public bool IsGrounded
    {
        get { return _isGrounded; }
        set { _isGrounded = value; }
    }

    public Vector3 EstimatedVelocity
    {
        get { return _estimatedVelocity; }
    }

    public bool RecordEffectorVelocity
    {
        get { return _recordEffectorVelocity; }
        set
        {
            // Any assignment, even the same value, restarts the ring buffer at slot 0 with
            // StoreVelocityCount zero entries per list. The indexing in AddAttachVelocity,
            // UpdateEffectorAttachPoints and ResetAttachVelocity depends on those entries
            // existing.
            _recordEffectorVelocity = value;
            _attachIndex = 0;
            _attachVelocities.Clear();
            _attachNoAnimVelocities.Clear();
            for (int i = 0; i < StoreVelocityCount; i++)
            {
                _attachVelocities.Add(Vector3.zero);
                _attachNoAnimVelocities.Add(Vector3.zero);
            }
            _attachVelocity = Vector3.zero;
            _attachVelocityDelta = Vector3.zero;
            _attachNoAnimVelocity = Vector3.zero;
            _lastGrabbedFrame = InvalidFrame; //This consumes the movement after regaining control.
        }
    }

    public Vector3 AttachVelocity
    {
        get { return _attachVelocity; }
    }

    public Vector3 AttachVelocityDelta
    {
        get { return _attachVelocityDelta; }
    }

    public Vector3 AttachNoAnimVelocity
    {
        get { return _attachNoAnimVelocity; }
    }

    public Transform GrabbedAttachTransform
    {
        set { _grabbedAttachTransform = value; }
    }

    public bool IsGroundedOnTerrain
    {
        get { return _isGroundedOnTerrain; }
    }

    public Vector3 GroundedSlope
    {
        get { return _groundedSlope; }
        set { _groundedSlope = value; }
    }

    public bool UserSlowingSlide
    {
        get { return _userSlowingSlide; }
    }

    public bool ReverseSlide
    {
        get { return _reverseSlide; }
    }

    public bool NoControlSlide
    {
        get { return _noControlSlide; }
        set 
        {
            // The grounder's foot step is swapped only on a real change:
            // noControlSlidingGrounderMaxStep while sliding without control, grounderMaxStep
            // otherwise.
            if (_noControlSlide != value)
            {
                _noControlSlide = value;
                _grounder.maxStep = (value == true) ? noControlSlidingGrounderMaxStep : grounderMaxStep;
            }
        }
    }

    public float DelayNoControlSlide
    {
        set
        {
            // Only the current delay is written. _delayNoControlSlide is left as it was.
            _delayNoControlSlideCurrent = value;
        }
    }

    public Vector3 ForceVelocity
    {
        get { return _forceVelocity; }
        set { _forceVelocity = value; }
    }

    public Vector3 FallInitVelocity
    {
        set
        {
            _fallInitVelocity = value;
            // A new fall velocity always restarts its timer at zero.
            _fallInitVelocityTime = 0.0f;
        }
    }

    /// <summary>
    /// Cache height of our capsule collider in world space
    /// </summary>
    public float Height
    {
        // The capsule's local height scaled by the form's local Y scale. For example, height 2
        // with scale.y 1.5 gives 3.
        get { return CapsuleHeight * _cacheForm.localScale.y; }
    }

    /// <summary>
    /// Cache the center of the capsule collider in world space
    /// </summary>
    public Vector3 CapsuleCenterWorldSpace
    {
        // Adds the capsule center, scaled per axis by the local scale, to the capsule's position,
        // without applying the transform's rotation. For example, center (0,1,0) with scale
        // (1,2,1) lands 2 units above the position.
        get { return _cacheCapsule.transform.position + Vector3.Scale(_cacheCapsule.center, _cacheCapsule.transform.localScale); }
    }

    /// <summary>
    /// Cache radius of our capsule collider.
    /// </summary>
    public float CapsuleRadius
    {
        get { return _cacheCapsule.radius; }
    }

    /// <summary>
    /// Cache height of our capsule collider.
    /// </summary>
    public float CapsuleHeight
    {
        get { return _cacheCapsule.height; }
        set { _cacheCapsule.height = value; }
    }

    /// <summary>
    /// The capsule collider center in local space.
    /// </summary>
    public Vector3 CapsuleCenter
    {
        get { return _cacheCapsule.center; }
        set { _cacheCapsule.center = value; }
    }

    /// <summary>
    /// Does what we are following has deforming?
    /// </summary>
    public bool IsFollowingDeform
    {
        get
        {
            // True only when an attach point is followed and that point reports a DeformCollision.
            return _following != null && _following.GetDeformFollow != null;
        }
    }

    /// <summary>
    /// Cache result for the deforming collision thats below us.
    /// </summary>
    public DeformCollision GetDeformFollow
    {
        get
        {
            if (_following == null)
            {
                return null;
            }
            else
            {
                return _following.GetDeformFollow;
            }
        }
    }

    /// <summary>
    /// Cached static or deforming mesh that is below our feet when grounded
    /// </summary>
    public Transform GroundedHitObject
    {
        get
        {
            if (_following != null)
            {
                return _following.transform;
            }
            else
            {
                // With nothing followed, this falls back to the transform of the last stored
                // raycast hit.
                return _hit.transform;
            }
        }
    }

    public void Awake()
    {
        _player = GetComponent<Player>();
        // Assumes the visible form is the first child. Every GetComponentInChildren lookup below
        // searches only under it.
        _cacheForm = transform.GetChild(0);
        _cacheController = _cacheForm.GetComponentInChildren<CharacterController>();
        _cacheRigidbody = _cacheForm.GetComponentInChildren<Rigidbody>();
        _cacheCapsule = _cacheForm.GetComponentInChildren<CapsuleCollider>();
        // Persistent allocations survive across frames and must be freed explicitly, which
        // OnDestroy does.
        _commands = new NativeArray<RaycastCommand>(TotalGroundRaycast, Allocator.Persistent);
        _results = new NativeArray<RaycastHit>(TotalGroundRaycast, Allocator.Persistent);
        // Passing true also finds a GrounderFBBIK on an inactive object. Its maxStep starts at the
        // non-sliding value to match _noControlSlide being false.
        _grounder = _cacheForm.GetComponentInChildren<GrounderFBBIK>(true);
        _grounder.maxStep = grounderMaxStep;
        _dynamicBoneVelocityAdjustment = true;
        _currentSimulation = SimulationType.Walk;
        _estimatedVelocityDamp = Vector3.zero;
        _estimatedVelocity = Vector3.zero;
        _recordEffectorVelocity = false;
        _attachEffectors = transform.GetComponentsInChildren<AttachPoint>();
        _attachIndex = 0;
        // Created empty with only a capacity. The RecordEffectorVelocity setter must run before
        // anything indexes these lists.
        _attachVelocities = new List<Vector3>(StoreVelocityCount);
        _attachNoAnimVelocities = new List<Vector3>(StoreVelocityCount);
        _attachVelocity = Vector3.zero;
        _attachVelocityDelta = Vector3.zero;
        _attachNoAnimVelocity = Vector3.zero;
        _lastGrabbedFrame = InvalidFrame;
        _lastGrabbedPosition = Vector3.zero;
        _grabbedAttachTransform = null;
        _isGroundedOnTerrain = false;
        _tempSlops = new List<Vector3>(TotalGroundRaycast);
        _groundedSlope = Vector3.zero;
        _slidingOffset = Vector3.zero;
        _userSlowingSlide = false;
        _reverseSlide = false;
        _noControlSlide = false;
        _delayNoControlSlideCurrent = 0.0f;
        _delayNoControlSlide = 0.0f;
        _forceVelocity = Vector3.zero;
        _slidingSpeed = 0.0f;
        _wasSlidingRegainTractionScale = 1.0f;
        _slidingIncreaseAdd = 0;
        _cacheControllerTargetHeight = regularCapsuleHeight;
    }

    public void OnDestroy()
    {
        // Each buffer is disposed only if it was created, so teardown before Awake finishes logs a
        // message instead of disposing an uncreated array.
        if (_results.IsCreated)
        {
            _results.Dispose();
        }
        else
        {
            Debug.Log($"{nameof(_results)} is not created!");
        }

        if (_commands.IsCreated)
        {
            _commands.Dispose();
        }
        else
        {
            Debug.Log($"{nameof(_commands)} is not created!");
        }
    }

    public void Move(Vector3 inDeltaPosition)
     {
        // Moves the root transform directly rather than calling CharacterController.Move, so this
        // displacement bypasses controller collision.
        transform.position = transform.position + inDeltaPosition;
    }

    public void SetPosition(Vector3 inNewLocation, bool inIsTeleport, bool inTeleportForceLocomotion = false, bool inUnequipWeapons = true)
    {
        transform.position = inNewLocation;
        if (inIsTeleport == true)
        {
            // A teleport recenters the form on the root and clears turning, forced, sliding and
            // fall velocities. Motion from before the jump does not carry over.
            _cacheForm.localPosition = Vector3.zero;
            _isGrounded = true;
            _noControlSlide = false;
            _player.UpdateFallTracker(true);
            if (inUnequipWeapons)
            {
                _player.WeaponHolder.RequestUnequipToRegularWithIdle();
            }
            _player.WeaponHolder.SetScopePosition(true);
            _player.PlayerRain.ResetCoverage();

            _rotationSpeed = 0;
            _hasTargetRotation = false;
            _forceVelocity = Vector3.zero;
            _slidingSpeed = 0;
            _fallInitVelocity = Vector3.zero;
            _fallInitVelocityTime = 0.0f;
        }
    }

    public void SetInstantLocalPosition(Vector3 inLocalPosition)
    {
        _cacheForm.localPosition = inLocalPosition;
    }

    public void SetRotation(Quaternion inRotation, bool inInstant = true, float inRotateSpeed = DefaultRotateSpeed)
    {
        // The form always takes the rotation at once. The root either snaps to it too or, when not
        // instant, stores it as the target with the given turning speed.
        _cacheForm.rotation = inRotation;
        if (inInstant == true)
        {
            _hasTargetRotation = false;
            transform.rotation = inRotation;
        }
        else
        {
            _hasTargetRotation = true;
            _targetRotation = inRotation;
            _rotationSpeed = inRotateSpeed;
        }
    }

    public void SetInstantLocalRotation(Quaternion inRotation)
    {
        _cacheForm.localRotation = inRotation;
    }

    public void InstantTargetRotation()
    {
        // Snaps the root to the stored target but leaves _hasTargetRotation as it was.
        transform.rotation = _targetRotation;
    }

    public void AddForceVelocity(Vector3 inAdd)
    {
        // Forces accumulate until GravityAndSliding's InAir branch clears them.
        _forceVelocity += inAdd;
    }

    public void Follow()
    {
        if (_following == null)
        {
            return;
        }
        // Records where the followed point is now, and its yaw, in the shared PlayerData.
        _playerData.groundCurrentPosition = _following.transform.position;
        _playerData.groundCurrentRotation = _following.transform.rotation.eulerAngles.y;
        Vector3 AdjustForCapsuleRadius = _playerData.groundCurrentPosition;
        // Offsets the tracked point back by one capsule radius along the form's facing. For
        // example, with radius 0.5 facing +Z, a point at (2,0,3) becomes (2,0,2.5).
        AdjustForCapsuleRadius -= (_cacheForm.rotation * (Vector3.forward * CapsuleRadius));
        // Moves by the change since the last adjusted point, then stores the new point. If the
        // followed point slides 1 unit along X, the player slides the same 1 unit.
        Move(AdjustForCapsuleRadius - _playerData.groundLastPosition);
        _playerData.groundLastPosition = AdjustForCapsuleRadius;
    }

    public void GroundedCheck()
    {
        // No hit from the fall sensor means the player is not grounded, with no further checks.
        if (_player.FallTracker.Sensor.GetOverallHitInformation().GetHitType() == FallTracker.HitType.None)
        {
            _isGrounded = false;
            return;
        }

        bool isGrounded = false;
        bool validated;
        Vector3 currentPosition;
        Vector3 toGround;

        validated = _player.FallTracker.Sensor.ReadRequiredOverallHitInformation(out Vector3 groundPosition, out isGrounded);

        if (validated == false)
        {
            _isGrounded = false;
            return;
        }

        currentPosition = _player.characterController.transform.position;
        // The comparison point is raised by the capsule's world height above the controller's
        // position.
        currentPosition.y = currentPosition.y + Height;

        toGround = (groundPosition - currentPosition);

        // Grounded when the vertical gap to the sensed ground is under the sensor's snap distance.
        // For example, a gap of 0.05 with a snap distance of 0.1 counts as grounded.
        if (Math.Abs(toGround.y) < Math.Abs(_player.FallTracker.Sensor.SnapOnDistance))
        {
            _isGrounded = true;
            return;
        }

        // Past the snap distance, grounding is cleared only when no cast-down ran this frame.
        // Otherwise the previous value stays.
        if (_playerData.cast_down_iterated_per_frame == 0)
        {
            _isGrounded = false;
        }

        return;
    }

    public void GroundedRaycasting(Vector3 groundSlope)
    {
        // This check can only clear grounding. It does so when no cast-down ran or when the
        // slope's absolute dot with up exceeds groundDotUp.
        if(_playerData.cast_down_iterated_per_frame == 0 || Mathf.Abs(Vector3.Dot(groundSlope, Vector3.up)) > _playerData.groundDotUp)
        {
            _isGrounded = false;
        }
    }
    
    public void NotGrounded()
    {
        // Also drops the slope samples collected this frame, so stale normals are not reused.
        _tempSlops.Clear();
        _isGrounded = false;
        _isGroundedOnTerrain = false;
    }

    public void DownSlopeAdjust(Vector3 inForward, ref Vector3 ioMovement)
    {
        // Has an effect only during a no-control slide. It then moves ioMovement a Time.deltaTime
        // fraction of the way toward the offset between the ground point and the adjusted player
        // position.
        if(_noControlSlide)
        {
            Vector3 skinAdjust = _following.transform.position;
            skinAdjust = transform.position + (Vector3.down * (skinAdjust.y - transform.position.y)) + (Vector3.up * 0.01f);
            ioMovement += ((_playerData.groundCurrentPosition - skinAdjust) - ioMovement) * Time.deltaTime;
        }
    }

    public void AddAttachVelocity(Vector3 inNew, Vector3 inNoAnim, bool inCalculateAttachVelocity = true)
     {
         // Nothing accumulates unless recording is on and the caller asks for the calculation.
         if (_recordEffectorVelocity == true)
         {
            if (inCalculateAttachVelocity)
            {
                _attachVelocity += inNew;
                _attachNoAnimVelocity += inNoAnim;
                // The delta is the running total minus the value stored in the current slot. For
                // example, a total of (0,2,0) against a slot of (0,0.5,0) yields (0,1.5,0), which
                // is then passed to the dynamic bones.
                _attachVelocityDelta = _attachVelocity - _attachVelocities[_attachIndex];
                _player.AddDynamicBoneVelocity(_attachVelocityDelta);
                
                // Clearing the slot after use means the next comparison against this slot starts
                // from zero.
                _attachVelocities[_attachIndex] = Vector3.zero;
                _attachNoAnimVelocities[_attachIndex] = inNoAnim; //just one time ADD that's enough
            }
         }
     }

     public void ResetAttachVelocity()
     {
        // Indexes both lists directly, so they must already hold StoreVelocityCount entries, which
        // only the RecordEffectorVelocity setter adds.
        for (int i = 0; i < StoreVelocityCount; i++)
        {
            _attachVelocities[i] = Vector3.zero;
            _attachNoAnimVelocities[i] = Vector3.zero;
        }
        _attachVelocity = Vector3.zero;
        _attachVelocityDelta = Vector3.zero;
        _attachNoAnimVelocity = Vector3.zero;
     }

     public void UpdateEffectorAttachPoints()
     {
        if (_recordEffectorVelocity == true)
        {
            // Advances the ring index with wraparound: slot 4 moves to slot 0. It then loads that
            // slot's stored values as the current totals, and the delta starts the frame at zero.
            _attachIndex = (_attachIndex + 1) % StoreVelocityCount;
            _attachVelocity = _attachVelocities[_attachIndex];
            _attachVelocityDelta = Vector3.zero;
            _attachNoAnimVelocity = _attachNoAnimVelocities[_attachIndex];
        }
     }

    public void EnsureAttachPoint()
    {
        // The search runs only while no grab frame is recorded. Any successful match stamps the
        // current frame, which blocks further searches until RecordEffectorVelocity resets it.
        if (_lastGrabbedFrame <= InvalidFrame)
        {
            // validBone reports whether a bone near the grabbable sensor was found. closestBone is
            // passed on to the effector tests either way.
            bool validBone = _player.ClosestAttachBone(_player.ClosestGrabbableSensor.transform.position, out Transform closestBone);
            if (IsFollowingDeform)
            {
                // The first effector, in array order, whose closest-point test passes wins, and
                // the loop breaks.
                for (int i = 0; i < _attachEffectors.Length; i++)
                {
                    if (_attachEffectors[i].IsClosestEffectorPoint(_player.ClosestGrabbableSensor.transform.position, closestBone, validBone == true))
                    {
                        _lastGrabbedFrame = Time.frameCount;
                        AttachPoint toWriteFollowing = _following;
                        if (toWriteFollowing == null)
                        {
                            _following = _attachEffectors[i];
                            _lastGrabbedPosition = _attachEffectors[i].transform.position;
                        }
                        else
                        {
                            if (validBone == true)
                            {
                                //if previous attached bone is the same as what we want to attach now, then use as is
                                //else, we need to find the closest ref to the one to attached.
                                if (_following == null || _following.transform != closestBone)
                                {
                                    AttachPoint attachEffector = _attachEffectors[i];
                                    MeshCollision deformMesh = (attachEffector._lastCastInfo.collider != null) ? attachEffector._lastCastInfo.collider.GetComponent<MeshCollision>() : null;
                                    DeformCollision deformController = (deformMesh != null) ? deformMesh.GetDeformingObject<DeformCollision>() : null;

                                    if (deformController == null)
                                    {
                                        deformController = _following._lastCastInfo.collider.GetComponent<DeformCollision>();
                                        deformController._boneRef.TrySetSpecifiedBone(closestBone);
                                    }
                                    else
                                    {
                                        deformController._boneRef.TrySetSpecifiedBone(FindTransform(deformController.transform, closestBone));
                                    }

                                    attachEffector.ForceClosestBone(closestBone);
                                }
                                // Hands velocity recording over from the old follow to the new
                                // one.
                                _following._recordEffectorVelocity = false;
                                _following = _attachEffectors[i];
                                _following._recordEffectorVelocity = true;
                                _lastGrabbedPosition = _following.transform.position;
                            }
                        }
                        break;
                    }
                }
            }
            else
            {
                // Set only when the new follow records effector velocity. StoreLastValidBone then
                // runs for deforming collisions only.
                bool modifiedAttachPoints = false;
                for (int i = 0; i < _attachEffectors.Length; i++)
                {
                    if (_attachEffectors[i].IsClosestEffectorPoint(_player.ClosestGrabbableSensor.transform.position, closestBone, validBone == true))
                    {
                        _lastGrabbedFrame = Time.frameCount;
                        AttachPoint toWriteFollowing = _following;
                        if (toWriteFollowing == null)
                        {
                            // A pending grabbed transform makes the new follow record velocity.
                            // Without one, the effector is followed without recording.
                            if (_grabbedAttachTransform != null)
                            {
                                if (validBone == true)
                                {
                                    _attachEffectors[i].ForceClosestBone(closestBone);
                                }
                                _following = _attachEffectors[i];
                                _following._recordEffectorVelocity = true;
                                modifiedAttachPoints = true;
                            }
                            else
                            {
                                _following = _attachEffectors[i];
                                _following._recordEffectorVelocity = false;
                            }
                            _lastGrabbedPosition = _following.transform.position;
                        }
                        else
                        {
                            if (validBone == true)
                            {
                                _following._recordEffectorVelocity = false;
                                if (_following.transform != closestBone)
                                {
                                    _attachEffectors[i].ForceClosestBone(closestBone);
                                }
                            }
                            _following = _attachEffectors[i];
                            _following._recordEffectorVelocity = true;
                            _lastGrabbedPosition = _following.transform.position;
                            modifiedAttachPoints = true;
                        }
                        break;
                    }
                }

                if (modifiedAttachPoints == true)
                {
                    if (_recordEffectorVelocity == true)
                    {
                        if (_following.FollowCollision is DeformCollision)
                        {
                            _following.StoreLastValidBone();
                        }
                    }
                }
            }

            // If no effector matched but a grab was handed in, the grabbed transform's AttachPoint
            // becomes the follow.
            if (_following == null && _grabbedAttachTransform != null)
            {
                _following = _grabbedAttachTransform.GetComponent<AttachPoint>();
                _lastGrabbedPosition = _following.transform.position;
                if (_following.FollowCollision is DeformCollision)
                {
                    DeformCollision dc = _following.FollowCollision as DeformCollision;
                    // A pending bone priority is sent to the deform controller's bone reference
                    // once and then cleared on the attach point.
                    if (_following.sendBonePriority)
                    {
                        dc._boneRef.ForceEquipTo(_following.Index);
                        _following.SetBonePriority(false);

                        if (_recordEffectorVelocity == true)
                        {
                            _following.StoreLastValidBone();
                        }
                    }
                    _following._recordEffectorVelocity = true;
                }
                else
                {
                    if (_recordEffectorVelocity == true)
                    {
                        _following._recordEffectorVelocity = false;
                    }
                    _following._recordEffectorVelocity = true;
                }
            }

            // The grabbed transform is consumed by this call, so it only influences one search.
            if (_grabbedAttachTransform != null)
            {
                _grabbedAttachTransform = null;
            }
        }
    }

     public bool ProcessEffectorAttachPoint(AttachPoint inAttachPoint, EffectorAction inEffectorAction, out Vector3 outAttachVelocity, out Vector3 outAttachNoAnimVelocity)
     {
         // Only the followed attach point yields output. Any other point receives zero vectors and
         // false.
         if (_following == inAttachPoint)
         {
             Vector3 zero = Vector3.zero;
             bool _calculateAttachVelocity = false;
             if (_recordEffectorVelocity == true)
             {
                 // The return value is true only while recording effector velocity in the InAir
                 // simulation.
                 if (_currentSimulation == SimulationType.InAir)
                 {
                     _calculateAttachVelocity = true;
                     if (inAttachPoint.afz == true)
                     {
                         _lastGrabbedFrame = Time.frameCount;
                         _following._recordEffectorVelocity = true;
                     }
                 }
             }

             // The reported velocity is the point's current position minus the accumulated attach
             // velocity.
             outAttachVelocity = inAttachPoint.transform.position - _attachVelocity;
             outAttachNoAnimVelocity = _attachNoAnimVelocity;
             // With no omni collision, the point's last position is reset. Otherwise the attach
             // velocity is replaced by the point's offset from the omni collision object, which is
             // also added to the delta.
             if (_omniCollision == null)
             {
                 inAttachPoint.ResetLastPosition();
             }
             else
             {
                  _lastGrabbedFrame = Time.frameCount;
                  _attachVelocity = zero;
                  _omniCollisionDelta = inAttachPoint.transform.position - _omniCollision.transform.position;

                  _attachVelocity += _omniCollisionDelta;
                  _attachVelocityDelta += _omniCollisionDelta;
             }
             return _calculateAttachVelocity;
         }
         outAttachVelocity = Vector3.zero;
         outAttachNoAnimVelocity = Vector3.zero;
         return false;
     }

     public void GravityAndSliding()
    {
        // Starts from the current estimated velocity. Every branch below builds one displacement
        // that the single Move call at the end applies.
        Vector3 notMotion = _estimatedVelocity;
        Vector3 move = Vector3.zero;
        Vector3 passThroughVelocity = notMotion;

        //clear attach data
        DeformCollision deform = (_following != null) ? _following.GetDeformFollow : null;
        // Without a deforming surface under the follow, dynamic bone adjustment and all
        // accumulated attach velocities are cleared for this frame.
        if(deform == null)
        {
            _player.ClearDynamicBoneAdjust();
            _attachVelocity = Vector3.zero;
            _attachVelocityDelta = Vector3.zero;
            _attachNoAnimVelocity = Vector3.zero;
        }

        //calculate applied velocity
        _slidingOffset = Vector3.zero;
        if (_currentSimulation == SimulationType.InAir)
        {
            // In air, the speed is remapped by a polar lerp between the sensor's snap limits, and
            // the frame's step follows the velocity's direction at that length.
            var snapLimit = CoreMath.Polerp(new CoreMath.Polar2D(notMotion), _player.FallTracker.Sensor.SnapLimitVectorPolarLerpStart, _player.FallTracker.Sensor.SnapLimitVectorPolarLerpEnd);
            move += ((notMotion.normalized * Time.deltaTime) * snapLimit.r).ToVector3He(notMotion.normalized.VerticalComponent());

            if (_isGrounded == true)
            {
                //self adjust to current position
                if (_following != null)
                {
                    Vector3 skinAdjust = _following.transform.position;
                    skinAdjust = transform.position + (skinAdjust - transform.position) + (Vector3.up * 0.001f);
                    // When grounded while in air, the move is eased a quarter of Time.deltaTime
                    // toward the followed ground point, with a 0.001 lift.
                    move += ((_playerData.groundCurrentPosition - skinAdjust) - move)  * Time.deltaTime * 0.25f;
                }

                // The velocity is remapped between scaleSpeedDot and autoSlideDot along the
                // cast-down normal before being handed to ApplyForce.
                passThroughVelocity =  CoreMath.Polerp(
                    new CoreMath.Polar2D(notMotion), 
                    CoreMath.polar2D_up.Mul(scaleSpeedDot), 
                    CoreMath.polar2D_right.Mul(autoSlideDot)
                    ).ToVector3He(_playerData.cast_down_real_normal);

                ApplyForce(passThroughVelocity);
            }
            else
            {
                // Airborne forces are scaled by current speed. For example, velocity (0,-10,0)
                // with force (1,0,0) becomes (10,-10,0) before being multiplied by Time.deltaTime.
                notMotion += _forceVelocity * notMotion.magnitude;
                move += notMotion * Time.deltaTime;
            }

            if (_forceVelocity != Vector3.zero)
            {
                // Forces last a single InAir frame and are cleared here.
                _forceVelocity = Vector3.zero;
            }
            _player.FallTracker.Sensor.SetDeadZone(false);
        }
        else if (_currentSimulation == SimulationType.GrapplingPull)
        {
            // Grappling moves straight along the estimated velocity for this frame.
            if(deform == null)
            {
                move = notMotion * Time.deltaTime;
            }
            else
            {
                move = passThroughVelocity * Time.deltaTime;
            }
            _player.FallTracker.Sensor.SetDeadZone(false);
        }
        else if (_player.InWater == true)
        {
            // Past the swimming depth threshold, the Y of the stored horizontal speed is set to
            // gravity over 30, for example -9.81/30 ≈ -0.33. The move stays zero in this branch.
            if (_playerData.physicLimitDepth > _player.SwimmingDeepDot)
            {
                _playerData.currentHorizontalSpeed = new Vector3(_playerData.currentHorizontalSpeed.x, Physics.gravity.y / 30.0f, _playerData.currentHorizontalSpeed.z);
            }
        }
        else//climbing or walking
        {
            _slidingSpeed = 0;
            if (NoControlSlide == true)
            {
                // During a no-control slide, the velocity is remapped toward the quick regain
                // traction speed along the last ground normal.
                passThroughVelocity = CoreMath.Polerp(
                    new CoreMath.Polar2D(notMotion),
                    CoreMath.polar2D_up.Mul(regainTractionQuickSpeed),
                    new CoreMath.Polar2D(notMotion.magnitude, 0)
                    ).ToVector3He(_playerData.groundLastNormal);
            }

            // Climbing and walking turn the sensor dead zone on, while the air and grappling
            // branches turn it off.
            _player.FallTracker.Sensor.SetDeadZone(true);
            ApplyForce(passThroughVelocity);

            //swap y stuff
            if (_following != null)
            {
                var skinAdjust = _following.transform.position;
                skinAdjust = transform.position + (Vector3.down * (skinAdjust.y - transform.position.y)) + (Vector3.up * 0.01f);
                move += ((_playerData.groundCurrentPosition - skinAdjust) - move) * Time.deltaTime;
            }
        }

        Move(move);
    }

    public void Update()
    {
        // Debug key that toggles dynamic bone velocity adjustment and logs the new state.
        if (Input.GetKeyDown(KeyCode.KeypadMultiply))
        {
            _dynamicBoneVelocityAdjustment = !_dynamicBoneVelocityAdjustment;
            Debug.LogFormat("dynamic bone adjustment is {0}", _dynamicBoneVelocityAdjustment);
        }
    }

    public void LateUpdate()
    {
        // The pre step eases pitch and target height first, and the post step then syncs the
        // controller with the capsule.
        PlayerPreLateUpdate();
        PlayerPostLateUpdate();
    }

    public void PlayerPreLateUpdate()
    {
        //adjust global height based on slope
        if(_noControlSlide == true)
        {
            var eulr = transform.eulerAngles;
            // Pitches the root toward the slide direction. For example, a velocity pointing 45°
            // downward gives a normalized Y of -0.707, so asin gives -45°, and the -1 factor turns
            // that into a 45° pitch. It is approached at Time.deltaTime*5 per frame.
            eulr.x = Mathf.LerpAngle(eulr.x, Mathf.Asin(_player.characterController.velocity.normalized.y) * -Mathf.Rad2Deg, Time.deltaTime * 5);
            transform.eulerAngles = eulr;

            // Target height grows from the regular height to three times it as the angle between
            // the ground normal and the velocity goes from 0° to 90°. Mathf.Lerp clamps, so angles
            // above 90° stay at three times.
            _cacheControllerTargetHeight = Mathf.Lerp(regularCapsuleHeight, regularCapsuleHeight * 3, (Vector3.Angle(_playerData.groundLastNormal, _player.characterController.velocity) / 90.0f));
            _cacheController.height = Mathf.Lerp(_cacheController.height, _cacheControllerTargetHeight, Time.deltaTime * 10);
        }
        else if (_cacheController.height != _cacheControllerTargetHeight)
        {
            // Outside a no-control slide, the height still eases toward the stored target until it
            // matches.
            _cacheController.height = Mathf.Lerp(_cacheController.height, _cacheControllerTargetHeight, Time.deltaTime * 10);
        }
    }

    public void PlayerPostLateUpdate()
    {
        //instant sync character controller cached inside PlayerController with cached capsule collider in the player controller.
        _cacheController.center = _cacheCapsule.center;
        // After this step the controller's center equals the capsule's center and its height
        // equals the target.
        if(_cacheController.height != _cacheControllerTargetHeight)
        {
            _cacheController.height = _cacheControllerTargetHeight;
        }

        if(IsFollowingDeform)
        {
            DeformCollision dc = _following.GetDeformFollow;
            if(dc.validAdjustment == true)
            {
                // The bone target limit is 2% of the deform's bone magnitude, capped at 0.1. A
                // magnitude of 3 gives 0.06, and a magnitude of 10 is capped at 0.1.
                _player.dynamicBoneTargetLimit = dc.BoneValue.magnitude * 0.02f;

                if(_player.dynamicBoneTargetLimit > 0.1f)
                {
                    _player.dynamicBoneTargetLimit = 0.1f;
                }

                // The adjust limit decays slowly and stays within 0.001 to 0.1. It is then
                // replaced by the target limit clamped to that range. For example, an adjust limit
                // of 0.05 with a target of 0.06 ends just under 0.05.
                _player.dynamicBoneAdjustLimit -= Time.deltaTime * 0.001f;
                _player.dynamicBoneAdjustLimit = Mathf.Clamp(_player.dynamicBoneAdjustLimit, 0.001f, 0.1f);
                _player.dynamicBoneAdjustLimit = Mathf.Clamp(_player.dynamicBoneTargetLimit, 0.001f, _player.dynamicBoneAdjustLimit);
            }
        }
    }
}

/*
 * Every LateUpdate, shifts the third-person camera sideways based on movement state and nearby
 * obstacles. The shift is a weight from -1 to 1 that SetSideOffset eases toward a target. Four
 * casts (two capsules at the feet and two spheres at the spine, offset left and right and cast
 * forward) run as jobs over persistent native arrays; these are allocated in Start and disposed in
 * OnDestroy only after both jobs complete. A hit on one side only pushes the camera to the other
 * side, and the force flags set by cutscenes override the casts.
 */
using UnityEngine;
using TPCamera;
using Unity.Jobs;
using Unity.Collections;
using InControl;

[RequireComponent(typeof(ThirdPersonCameraController))]
public class CinematicSideOffset : MonoBehaviour {

    #region Fields

    [Tooltip("Between what speeds will we measure the player.")]
    public Vector2 speedMinMax = new Vector2(2f, 10f);
    [Tooltip("How fast to lerp in and out")]
    public float fadeSpeed = 2f;

    // Scale of the side offset that a scene asks for: 0 turns it off (AdditiveScene.disableCinematicSideOffset).
    public static float CustomSideOffset = 1f;

    public float sideOffsetLeft = 1.25f;
    public float sideOffsetRight = 1.5f;
    /// <summary>
    /// Dead zone around 0: the camera switches sides only once the weight passes ±0.1, so small
    /// swings keep the current side.
    /// </summary>
    public float offsetSideChangeWeightThreshold = 0.1f;
    public float raycastWaitTime = 0.25f;
    public float _raycastWaitCurTime = 0f;

    public LayerMask capsuleHitMask;
    public bool useCapsuleCasts = false;
    public float capsuleHeight = 2f;
    public float capsuleRadius = 0.15f;
    public float capsuleHeightFromGround = 1f;

    #region Private fields

    public bool _offsetSideReset = false;
    public float _sideOffsetTarget = 0f;
    public Player _player;
    public ThirdPersonCameraController _tpcc;
    public bool _facingRight;

    #region Jobified

    public bool _schduleJob = true;
    public JobHandle _capsuleCastJob;
    public JobHandle _sphereCastJob;
    public NativeArray<CapsulecastCommand> _capsuleCommands;
    public NativeArray<RaycastHit> _capsuleResults;
    public NativeArray<SpherecastCommand> _sphereCommands;
    public NativeArray<RaycastHit> _sphereResults;

    #endregion

    public bool _forceLeft = false;
    public bool _forceRight = false;
    public bool _forceCenter = false;
    #endregion
    #endregion

    #region Initialization

    public void Start() {
        _player = GetComponent<Player>();
        _tpcc = GetComponent<ThirdPersonCameraController>();

        // Two slots each, index 0 for the left cast and index 1 for the right.
        _capsuleCommands = new NativeArray<CapsulecastCommand>(2, Allocator.Persistent);
        _capsuleResults = new NativeArray<RaycastHit>(2, Allocator.Persistent);
        _sphereCommands = new NativeArray<SpherecastCommand>(2, Allocator.Persistent);
        _sphereResults = new NativeArray<RaycastHit>(2, Allocator.Persistent);
    }

    public void OnDestroy() {
        // Jobs still writing into the arrays must finish before the arrays are disposed.
        _capsuleCastJob.Complete();
        _sphereCastJob.Complete();

        _capsuleResults.Dispose();
        _capsuleCommands.Dispose();
        _sphereResults.Dispose();
        _sphereCommands.Dispose();
    }

    public void OnDisable() {
        _raycastWaitCurTime = 0f;
        DisableSideOffsets();
    }

    #endregion

    #region Cinematic Side Offset

    public void LateUpdate() {
        // Complete jobs
        _capsuleCastJob.Complete();
        _sphereCastJob.Complete();

        // Set side offset toggles
        bool isSprinting = _player._isSprinting;
        bool isClimbing = _player.InClimb;
        bool isRunning = _player._isRunning && _player.GetIsTryingToMove();
        // More than 100° between facing and move direction counts as backwards.
        bool isMovingBackwards = Vector3.Angle(transform.forward, _player.normalizedMoveVector) > 100f;
        bool isSwimming = _player.InWater && _player.GetIsTryingToMove();

        // The offset eases to centre unless sprinting, climbing or swimming, and always when
        // moving backwards.
        if ((!isSprinting && !isClimbing && !isSwimming) || isMovingBackwards) {
            SetSideOffset(0f);
            return;
        }

        // Jobified Capsule cast
        float curSpeed = _player.playerVelocity;
        float range = speedMinMax.y - speedMinMax.x;
        float lerpTarget = Mathf.Clamp01((curSpeed - speedMinMax.x) / range);

        if (isClimbing) {
            // Climbing adds 0.5, so the 0.5 from the example above becomes 1.
            lerpTarget = Mathf.Clamp01(lerpTarget + 0.5f);
        }

        if (isRunning) {
            lerpTarget = 0f;
        }

        if (isSwimming) {
            lerpTarget = 0f;
        }

        // Force flags drive the offset directly and zero the target so no casts run.
        if (_forceLeft) {
            lerpTarget = 0f;

            SetSideOffset(-1f);
        }
        else if (_forceRight) {
            lerpTarget = 0f;

            SetSideOffset(1f);
        }
        else if (_forceCenter) {
            lerpTarget = 0f;

            SetSideOffset(0f);
        }

        if (lerpTarget > 0f) {
            // Every SetSideOffset call re-arms this flag, so each frame reaching this path
            // schedules fresh casts.
            if (_schduleJob) {
                Vector3 forwardOffset = transform.forward * 1f;
                Vector3 upperPos = _player.Animator.GetBoneTransform(HumanBodyBones.Spine).position;

                // Rotate to face relative to us
                Vector3 targetCenterRay = transform.position + transform.forward + new Vector3(0, 1f, 0f);
                Vector3 targetCenterRayClampedToLayerAngle = _player.RaycastNextDepth(targetCenterRay) + _player.actionZoneStorage._overrideRayCastOffset;
                // Orients the side offsets toward the next depth point ahead rather than along the
                // player's facing.
                Quaternion lookQuaternion = Quaternion.LookRotation(targetCenterRayClampedToLayerAngle - targetCenterRay, Vector3.up);

                _capsuleCommands[0] = new CapsulecastCommand(
                    transform.position + (lookQuaternion * new Vector3(-0.4f, 0f, 0f)),
                    transform.position + (lookQuaternion * new Vector3(-0.4f, 2f, 0f)),
                    0.15f,
                    forwardOffset,
                    forwardOffset.magnitude,
                    capsuleHitMask
                );

                _capsuleCommands[1] = new CapsulecastCommand(
                    transform.position + (lookQuaternion * new Vector3(0.4f, 0f, 0f)),
                    transform.position + (lookQuaternion * new Vector3(0.4f, 2f, 0f)),
                    0.15f,
                    forwardOffset,
                    forwardOffset.magnitude,
                    capsuleHitMask
                );

                _capsuleCastJob = CapsulecastCommand.ScheduleBatch(_capsuleCommands, _capsuleResults, 1);

                // Schdule Spherecast jobs
                _sphereCommands[0] = new SpherecastCommand(
                    upperPos + (lookQuaternion * new Vector3(-0.4f, 0f, 0f)),
                    0.15f,
                    forwardOffset,
                    forwardOffset.magnitude,
                    capsuleHitMask
                );

                _sphereCommands[1] = new SpherecastCommand(
                    upperPos + (lookQuaternion * new Vector3(0.4f, 0f, 0f)),
                    0.15f,
                    forwardOffset,
                    forwardOffset.magnitude,
                    capsuleHitMask
                );

                _sphereCastJob = SpherecastCommand.ScheduleBatch(_sphereCommands, _sphereResults, 1);

                _schduleJob = false;
            }

            // Completed immediately, so results are read in the same frame they were scheduled.
            _capsuleCastJob.Complete();
            _sphereCastJob.Complete();

            bool hitSide0 = _capsuleResults[0].collider != null;
            bool hitSide1 = _capsuleResults[1].collider != null;

            // A hit on the left only moves the camera right (+1), and a hit on the right only
            // moves it left (-1). When the capsules give no clear answer, the spine spheres
            // decide; if they are also ambiguous, the offset centres.
            if (hitSide0 && !hitSide1) {
                SetSideOffset(1f);
            }
            else if (!hitSide0 && hitSide1) {
                SetSideOffset(-1f);
            }
            else {
                hitSide0 = _sphereResults[0].collider != null;
                hitSide1 = _sphereResults[1].collider != null;

                if (hitSide0 && !hitSide1) {
                    SetSideOffset(1f);
                }
                else if (!hitSide0 && hitSide1) {
                    SetSideOffset(-1f);
                }
                else {
                    SetSideOffset(0f);
                }
            }
        }
        else if (lerpTarget == 0f) {
            SetSideOffset(0f);
        }

    }

    public void DisableSideOffsets() {
        _tpcc.SetFacingRight(true);

        SetSideOffset(0f);
    }

    /// <summary>
    /// Eases toward the target rather than jumping. For example, amount 0, weight 1, deltaTime
    /// 0.016 and fadeSpeed 2 give 0.032 this frame.
    /// </summary>
    public void SetSideOffset(float weight) {

        _schduleJob = true;

        _tpcc.SetSideOffsetAmount(Mathf.Lerp(_tpcc.sideOffsetAmount, weight * CustomSideOffset, Time.deltaTime * fadeSpeed));

        float leftSideOffset = sideOffsetLeft;
        // If animation calls for us to climb from the right we need to change the side offset to left
        // So we can see where we are heading
        if (_player._upDownClimbType == Player.UpDownClimbType.Down) {
            leftSideOffset *= -1f;
        }

        if (_tpcc.sideOffsetAmount > offsetSideChangeWeightThreshold) {
            _tpcc.sideOffsetLeftRight = leftSideOffset;
        }
        else if (_tpcc.sideOffsetAmount < -offsetSideChangeWeightThreshold) {
            _tpcc.sideOffsetLeftRight = -sideOffsetRight;
        }

        // SetFacingRight is called only when the sign of sideOffsetLeftRight changes.
        bool facingRight = _tpcc.sideOffsetLeftRight > 0f;
        if (_facingRight != facingRight) {
            _facingRight = facingRight;
            _tpcc.SetFacingRight(facingRight);
        }
    }

    #endregion

}

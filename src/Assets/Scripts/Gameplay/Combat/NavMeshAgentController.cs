/*
 * Moves a NavMesh-driven character without letting the NavMeshAgent place it. OnEnable turns off
 * the agent's position and rotation updates, so the agent only plans paths while this component
 * moves the transform and feeds the result back through nextPosition. Each Update sets the agent
 * destination from targetObject or the stored target, handles Y while crossing off-mesh links, and
 * turns toward a face target when one is used. Motion itself happens in OnAnimatorMove, from root
 * motion or gravity, through MoveDelta. MoveDelta also sets the animator's Move and Strafe
 * parameters, and either uses a CharacterController or moves the transform, applies gravity and
 * pulls down to the NavMesh. Target and face vectors filled with NaN mean no target.
 * ControlType.IgnoreUpdate pauses both Update and OnAnimatorMove.
 */
using System;
using TalneRexLibrary;
using RootMotion.FinalIK;
using UnityEngine.SceneManagement;
using UnityEngine;
using Animation = TalneRex.Animations;
using UnityEngine.AI;
using Utility = TalneRex.Utility;

[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(Animator))]
public class NavMeshAgentController : MonoBehaviour
{
    /// <summary>
    /// IgnoreUpdate makes Update and OnAnimatorMove return at once. Awake sets Normal.
    /// </summary>
    public enum ControlType
    {
        Normal,
        IgnoreUpdate = 3
    }

    [Tooltip("Enables or disables searching for paths. Setting this to false does not stop any active path.")]
    public bool canSearch = true;
    
    [Header("Movement")]
    [Tooltip("Enables or disables movement")]
    public bool canMove = true;
    
    [Tooltip("Target Object to move towards. If we don't have it, then we will use Target property")]
    public Transform targetObject;

    [Tooltip("How many meters away from current target position to the new target?")]
    public float targetDelta;

    [Tooltip("How much it slow down when the target direction is on the opposite side (180 degree)")]
    public float slowdownInTurn;

    [Tooltip("Distance from the target point where the AI will start to slow down. This usually is 1/10 of max speed. Like wraith charge speed it 60, then this value should change to 6 when it is charging.")]
    public float slowdownDistance;

    [Tooltip("How long from endReachedDistance to 0? The longer we have it will decelerate slower")]
    public float slowdownTime;

    [Tooltip("The animation parameter name for Move")]
    public Animation.AnimatorAdvanceFloat animParameterMove;
    
    [Tooltip("The animation parameter name for Strafe")]
    public Animation.AnimatorAdvanceFloat animParameterStrafe;

    [Tooltip("The scale factor from speed to animation parameter Move. So if we use Root Motion Move and the animation speed is 2.\r\nThen we might want to set this parameter to 0.5, so when the speed is 10, it actually move 10 meter per second.\r\nOtherwise it will move 20 meter per second, because the animation speed is 2.")]
    public float speedToAnimationMove;

    [Tooltip("Use Root Motion to Move")]
    public bool useRootMotionMove;

    [Tooltip("Scales the delta recieved by OnAnimatorMove. 1 is default")]
    public float rootMotionMoveDeltaScale;

    [Tooltip("Gravity to use in case no character controller is attached")]
    public Vector3 gravity = Physics.gravity;
    
    [Tooltip("How long to lerp the NavMeshAgent Y position when we are corssing sector.")]
    public float offMeshLinkLerpTime;

    [Tooltip("How much offset we want to test for ground. 0.0f mean we don't want to test and just use NavMeshAgent height as is.")]
    public float raycastGroundOffset;

    [Tooltip("What's the layer we want to test for raycastGroundOffset")]
    public LayerMask raycastLayers = VectorUtils.GROUND_LAYER;

    [Header("Rotation")]
    [Tooltip("Enables or disables rotation")]
    public bool canRotate = true;

    [Tooltip("We want to face/look at specific target, not move destination. This also will make this character strafing.")]
    public bool useFaceTarget;
    
    [Tooltip("Withing how many degree we consider reach rotation target")]
    public float rotationReachDegree;
    
    [Tooltip("Target Object we are facing. If we don't have it, then we will use Face property")]
    public Transform faceObject;
    
    [Tooltip("The animation parameter name for Turn")]
    public Animation.AnimatorAdvanceFloat animParameterTurn;
    
    [Tooltip("The scale factor from turn rotation to animation parameter Turn")]
    public float rotationToAnimationTurn;

    [Tooltip("Use Root Motion to Turn/Rotate")]
    public bool useRootMotionTurn;

    [Tooltip("Approximately the time it will take to reach the target rotation. A smaller value will reach the target faster")]
    public float rotationSmoothDampTime;

    [Tooltip("This is a special character controller, we turn it on just before we move the character. So the character doesn't go through environment.")]
    public CharacterController environmentCheck;

    public NavMeshAgentController.ControlType _control;
    
    /// <summary>
    /// NaN in any component means no target; Update and CheckRotation skip it, and ResetTarget
    /// restores this state.
    /// </summary>
    public Vector3 _target = new Vector3(float.NaN, float.NaN, float.NaN);
    
    public Vector3 _face = new Vector3(float.NaN, float.NaN, float.NaN);

    /// <summary>
    /// Whether the facing is within rotationReachDegree of the current target. While canRotate is
    /// set, Update copies it to the animator bool RotationReach each frame.
    /// </summary>
    public bool _rotationReach;

    /// <summary>
    /// Result of the last Warp made by EnsureOnNavMesh.
    /// </summary>
    public bool _warpResult;

    public Transform _cacheForm;

    public Animator _animator;

    public NavMeshAgent _agent;
    
    public CharacterController _controller;
    
    public bool _hasStrafeParameter;
    
    /// <summary>
    /// Speed used to scale root motion. OnAnimatorMove recomputes it from the Move parameter, and
    /// ZeroMovement decays it when not moving.
    /// </summary>
    public float _speed;

    public float _deceleration;
    
    /// <summary>
    /// Vertical speed accumulated from gravity. It is reset when a CharacterController lands and
    /// zeroed while on an off-mesh link.
    /// </summary>
    public float _yVelocity;

    /// <summary>
    /// Velocity state carried between frames by SmoothDampAngle in RotateTowards. It is cleared
    /// when root-motion turning stops.
    /// </summary>
    public float _rotationDampVelocity;

    /// <summary>
    /// Y the character is held at while crossing an off-mesh link, including the agent's
    /// baseOffset.
    /// </summary>
    public float _offMeshLinkLerpY;

    /// <summary>
    /// Seconds spent on the current off-mesh link. A value above zero when the link ends starts the
    /// post-link phase in Update.
    /// </summary>
    public float _onOffMeshLinkTime;

    public float _currentBaseOffset;

    /// <summary>
    /// Below zero only in the frames right after leaving an off-mesh link, while Y is held at the
    /// link's last height.
    /// </summary>
    public float _targetBaseOffset;

    /// <summary>
    /// Where the last ground raycast was cast from. New raycasts wait until the cast point has
    /// moved more than 0.2 m from here.
    /// </summary>
    public Vector3 _lastRaycastPosition;
    
    public ControlType Control
    {
        get
        {
            return _control;
        }
        set
        {
            _control = value;
        }
    }

    public void ResetTarget()
    {
        _target.x = float.NaN;
        _target.y = float.NaN;
        _target.z = float.NaN;
    }

    /// <summary>
    /// Returns true only when the agent accepts a new destination. The target is first snapped to
    /// the NavMesh within inSampleDistance, and with inCheckRaycast the straight NavMesh line from
    /// the agent to that point must be unblocked. If the character already faces the target within
    /// rotationReachDegree and is within stopping distance (0.1 m with root motion) plus
    /// inRaycastTolerance, it returns false as already there. Failures draw a red cross at the
    /// target for one second.
    /// </summary>
    public bool SetDestination(Vector3 inTarget, float inSampleDistance, bool inCheckRaycast, float inRaycastTolerance)
    {
        if (_agent != null)
        {
            NavMeshHit hit;
            
            if (NavMesh.SamplePosition(inTarget, out hit, inSampleDistance, NavMesh.AllAreas) == true)
            {
                if (environmentCheck != null)
                {
                    environmentCheck.enabled = true;
                }
                
                if (inCheckRaycast == true)
                {
                    Vector3 tempVector = new Vector3();
                    
                    if (Raycast(hit.position, out tempVector) == false)
                    {
                        Debug.DrawLine(inTarget - new Vector3(0.1f, 0.0f, 0.0f), inTarget + new Vector3(0.1f, 0.0f, 0.0f), Color.red, 1.0f);
                        Debug.DrawLine(inTarget - new Vector3(0.0f, 0.0f, 0.1f), inTarget + new Vector3(0.0f, 0.0f, 0.1f), Color.red, 1.0f);
                        return false;
                    }
                }

                // Flattened so only the horizontal facing is compared.
                Vector3 relativePos = (inTarget - _cacheForm.position);
                relativePos.y = 0.0f;

                Quaternion quaternion = Quaternion.LookRotation(relativePos);

                if (Quaternion.Angle(_cacheForm.rotation, quaternion) < rotationReachDegree)
                {
                    if (useRootMotionMove == false)
                    {
                        if (Vector3.Distance(inTarget, transform.position) <= _agent.stoppingDistance + inRaycastTolerance)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (Vector3.Distance(inTarget, transform.position) <= 0.1f + inRaycastTolerance)
                        {
                            return false;
                        }
                    }
                }

                // The sampled NavMesh point is used, not the raw target.
                return _agent.SetDestination(hit.position);
            }
            else
            {
                Debug.DrawLine(inTarget - new Vector3(0.1f, 0.0f, 0.0f), inTarget + new Vector3(0.1f, 0.0f, 0.0f), Color.red, 1.0f);
                Debug.DrawLine(inTarget - new Vector3(0.0f, 0.0f, 0.1f), inTarget + new Vector3(0.0f, 0.0f, 0.1f), Color.red, 1.0f);
            }
        }
        
        return false;
    }

    /// <summary>
    /// Casts along the NavMesh surface from the agent to inTarget. A blocked line returns false
    /// with the blocking point. A clear line returns true and outputs the agent's current
    /// destination. Without an agent it returns false and Vector3.zero.
    /// </summary>
    public bool Raycast(Vector3 inTarget, out Vector3 outOnNavMesh)
    {
        if (_agent != null)
        {
            if (_agent.Raycast(inTarget, out NavMeshHit hit) == true)
            {
                Debug.DrawLine(inTarget, hit.position, Color.red, 1.0f);
            
                outOnNavMesh = hit.position;
            
                return false;
            }
            
            outOnNavMesh = _agent.destination;
        
            return true;
        }
            
        outOnNavMesh = Vector3.zero;
        return false;
    }

    public Vector3 Face
    {
        get
        {
            return _face;
        }
        set
        {
            _face = value;
        }
    }

    public bool RotationReach
    {
        get
        {
            return _rotationReach;
        }
        set
        {
            _rotationReach = value;
        }
    }
    
    /// <summary>
    /// True when the facing is reached or rotation is turned off, so callers do not wait for a turn
    /// that cannot happen.
    /// </summary>
    public bool RotationReachOrCannotRotate
    {
        get
        {
            return _rotationReach == true || canRotate == false;
        }
    }

    /// <summary>
    /// Compares the agent's remaining path distance with stoppingDistance. With no agent it reports
    /// arrival.
    /// </summary>
    public bool MovementReach
    {
        get
        {
            if (_agent != null)
            {
                return _agent.remainingDistance <= _agent.stoppingDistance;
            }

            return true;
        }
    }

    public bool MovementReachOrCannotMove
    {
        get
        {
            return MovementReach == true || canMove == false;
        }
    }

    public bool WarpResult
    {
        get
        {
            return _warpResult;
        }
    }

    /// <summary>
    /// RequireComponent guarantees the Animator and NavMeshAgent. The CharacterController is
    /// optional, and a null one switches MoveDelta to manual movement. Strafe support is detected
    /// by checking for the parameter name with the _HASH suffix.
    /// </summary>
    public void Awake()
    {
        _cacheForm = transform;
        _control = NavMeshAgentController.ControlType.Normal;
        _animator = GetComponent<Animator>();
        _agent = GetComponent<NavMeshAgent>();
        _controller = GetComponent<CharacterController>();
        _hasStrafeParameter = _animator.HasParameter(animParameterStrafe + "_HASH");
        _yVelocity = 0.0f;
        _rotationDampVelocity = 0.0f;
        _offMeshLinkLerpY = 0.0f;
        _lastRaycastPosition = transform.position;
    }

    /// <summary>
    /// Turns off the agent's position and rotation updates so this component owns the transform,
    /// and turns off autoBraking as well.
    /// </summary>
    public void OnEnable()
    {
        _currentBaseOffset = (_animator.updateMode != AnimatorUpdateMode.UnscaledTime) ? Time.deltaTime : Time.unscaledDeltaTime;
        _targetBaseOffset = (_animator.updateMode != AnimatorUpdateMode.UnscaledTime) ? Time.deltaTime : Time.unscaledDeltaTime;
        _onOffMeshLinkTime = 0.0f;
        _agent.autoBraking = false;
        _agent.updatePosition = false;
        _agent.updateRotation = false;
    }

    /// <summary>
    /// Make sure that the closest navmesh is used
    /// </summary>
    /// <param name="inSampleDistance"></param>
    /// <returns></returns>
    public bool EnsureOnNavMesh(float inSampleDistance)
    {
        // Snaps to the nearest NavMesh point within inSampleDistance. A position already on it
        // returns true without a Warp; otherwise the agent is warped and the result is stored for
        // WarpResult. A failed sample or warp draws a magenta cross for one second.
        if (_agent != null)
        {
            Vector3 currentPos = _cacheForm.position;
            
            NavMeshHit hit;

            if (NavMesh.SamplePosition(currentPos, out hit, inSampleDistance, NavMesh.AllAreas) == true)
            {
                if (Vector3.Distance(currentPos, hit.position) <= Mathf.Epsilon)
                {
                    return true;
                }

                _warpResult = _agent.Warp(hit.position);

                if (_warpResult == false)
                {
                    Debug.DrawLine(currentPos - new Vector3(0.1f, 0.0f, 0.0f), currentPos + new Vector3(0.1f, 0.0f, 0.0f), Color.magenta, 1.0f);
                    Debug.DrawLine(currentPos - new Vector3(0.0f, 0.0f, 0.1f), currentPos + new Vector3(0.0f, 0.0f, 0.1f), Color.magenta, 1.0f);
                }
                
                return _warpResult;
            }
            else
            {
                Debug.DrawLine(currentPos - new Vector3(0.1f, 0.0f, 0.0f), currentPos + new Vector3(0.1f, 0.0f, 0.0f), Color.magenta, 1.0f);
                Debug.DrawLine(currentPos - new Vector3(0.0f, 0.0f, 0.1f), currentPos + new Vector3(0.0f, 0.0f, 0.1f), Color.magenta, 1.0f);
            }
        }
        
        return false;
    }

    /// <summary>
    /// Uses the face target when useFaceTarget is set, otherwise the move target, each preferring
    /// the object over the stored vector. A NaN target leaves _rotationReach unchanged.
    /// </summary>
    public void CheckRotation()
    {
        Vector3 checkPos = (useFaceTarget == true) ? ((faceObject != null) ? faceObject.position : _face) : ((targetObject != null) ? targetObject.position : _target);

        if (float.IsNaN(checkPos.x) == false && float.IsNaN(checkPos.y) == false && float.IsNaN(checkPos.z) == false)
        {
            Vector3 relativePos = (checkPos - _cacheForm.position);
            
            relativePos.y = 0.0f;

            Quaternion quaternion = Quaternion.LookRotation(relativePos);
            
            if (Quaternion.Angle(_cacheForm.rotation, quaternion) < rotationReachDegree)
            {
                _rotationReach = true;
            }
            else
            {
                _rotationReach = false;
            }
        }
    }

    /// <summary>
    /// Zero speed with infinite acceleration makes the agent halt without easing. The Move
    /// parameter is damped toward zero if the animator has it.
    /// </summary>
    public void StopPathing()
    {
        if (_agent != null)
        {
            _agent.isStopped = true;
            _agent.speed = 0.0f;
            _agent.acceleration = Mathf.Infinity;
        }
        
        if (_animator.HasParameter(animParameterMove + "_HASH") == true)
        {
            _animator.SetFloat(animParameterMove + "_HASH", 0.0f, animParameterMove.dampTime, Time.deltaTime);
        }
    }
    
    /// <summary>
    /// The order of steps matters: off-mesh-link handling fixes Y and syncs the agent first, then
    /// the destination is set, then rotation.
    /// </summary>
    public void Update()
    {
        if (_control == NavMeshAgentController.ControlType.IgnoreUpdate)
        {
            return;
        }

        // A negative target offset marks the frames right after an off-mesh link. It is set below
        // when _onOffMeshLinkTime was above zero on leaving.
        if (_targetBaseOffset < 0.0f)
        {
            // We did an off mesh link last frame, so push position manually to new position - for some reason still have to do this else carrier takes an agent step y offset + lerped y!
            if (environmentCheck != null)
            {
                 environmentCheck.enabled = false;
            }
            
            Vector3 pos = _agent.transform.position;
            
            pos.y = _offMeshLinkLerpY;
            
            _agent.transform.position = pos;
            
            // Climbs back toward zero by 1 / offMeshLinkLerpTime each frame. With
            // offMeshLinkLerpTime 5 it rises 0.2 per frame, so Y stays pinned for five frames
            // after leaving a link.
            _targetBaseOffset += 1.0f / offMeshLinkLerpTime;
        }
        else if (_agent.isOnOffMeshLink == true)
        {
            if (environmentCheck != null)
            {
                environmentCheck.enabled = false;
            }

            // Smoothly lerp between the current and targeted y position on OffMeshLink, covers the following cases:
            // - Both navmeshes are flat, no scale change - nothing specific needed
            // - Both navmeshes are flat, different scale - lerp y position to link y position then into new target mesh
            // - One navmesh is flat - other navmesh is lerped on a slope - nothing specific needed, as long as offmeshlink is setup nicely
            // - Both navmeshes are lerped on slopes - really nice then if link setup nicely (e.g. between 30 degree hills, on a corner and transitioning onto a wider navmesh), maintaining your agent y offset (~half your height), but smoothly following the navmesh (lerping to the link y position first then into the new target agent y position)
            _currentBaseOffset = _targetBaseOffset; // We might have carried across an existing 'pull to link y position' from the ending of previous OffMeshLink

            Vector3 a = _agent.currentOffMeshLinkData.startPos;
            Vector3 b = _agent.currentOffMeshLinkData.endPos;
            
            float linkDist = (b - a).magnitude;
            
            // Progress along the link assumes travel at agent.speed: a 10 m link at speed 5 is
            // half done after 1 s, giving a Y midway between the ends. Lerp clamps the fraction,
            // so Y stays at the end height once past it.
            float distTraveled = _onOffMeshLinkTime * _agent.speed;

            float normLinkT = distTraveled / linkDist;

            float newLinkY = Mathf.Lerp(a.y, b.y, normLinkT);

            _offMeshLinkLerpY = newLinkY + _agent.baseOffset;

            _agent.transform.position = new Vector3(_agent.transform.position.x, _offMeshLinkLerpY, _agent.transform.position.z); // (I like to add agent.baseOffset which pushes y position up a bit (so it's half my character height) manually so it works well with terrainPulled and carrierPulled, even with OffMeshLinks)

            // Start pulling into new navmesh after x% (offmeshlinkLerpTime) gone through link (looks better as it stops the wraths body laying on the ground during the lerp back up)
            _targetBaseOffset = (distTraveled / offMeshLinkLerpTime) * Time.deltaTime;
            // Accumulates the link time used above; it is cleared once the agent leaves the link.
            _onOffMeshLinkTime += Time.deltaTime;
        }
        else
        {
            // Off links the environment check is re-enabled and its X and Z are copied onto the
            // character, keeping the character where that controller ended up.
            if (environmentCheck != null)
            {
                environmentCheck.enabled = true;
                
                Vector3 environmentCheckPosition = environmentCheck.transform.position;
                
                _agent.transform.position = new Vector3(environmentCheckPosition.x, _agent.transform.position.y, environmentCheckPosition.z);
            }

            // Because updatePosition is off, the agent's simulated position has to be told where
            // the character actually is.
            _agent.nextPosition = _cacheForm.position;

            // Leaving a link starts the post-link phase on the next frame.
            if (_onOffMeshLinkTime > 0.0f)
            {
                _targetBaseOffset = -1;
            }
            _onOffMeshLinkTime = 0.0f;
        }

        // Eases toward the target offset by ten times the frame time each frame.
        _currentBaseOffset = Mathf.Lerp(_currentBaseOffset, _targetBaseOffset, Time.deltaTime * 10.0f);
        
        _hasStrafeParameter = _animator.HasParameter(animParameterStrafe + "_HASH");
        
        if (canMove == true)
        {
            // A target object wins over the stored vector. A NaN vector leaves the agent's
            // destination unchanged.
            if (targetObject != null)
            {
                _agent.destination = targetObject.position;
            }
            else if (float.IsNaN(_target.x) == false && float.IsNaN(_target.y) == false && float.IsNaN(_target.z) == false)
            {
                _agent.destination = _target;
            }
        }
        
        if (canRotate == true)
        {
            // Without a face target the reach flag is cleared here every frame, so
            // RotationReachOrCannotRotate reads false unless rotation is off or something sets the
            // flag again.
            if (useFaceTarget == false)
            {
                _rotationReach = false;
            }
            else
            {
                Vector3 lookAtPos = (faceObject != null) ? faceObject.position : _face;
                
                RotateTowards(lookAtPos - _cacheForm.position, out float newYAngle);

                CheckRotation();
            }

            _animator.SetBool("RotationReach", _rotationReach);
        }
    }
    
    /// <summary>
    /// Single entry point for moving the character, and the delta also feeds ZeroMovement as the
    /// desired direction for the animator parameters. With a CharacterController the controller
    /// handles collision. Without one, the transform is moved directly, gravity is applied, the
    /// character is pulled down to the NavMesh and the agent is resynced.
    /// </summary>
    public void MoveDelta(Vector3 inDelta)
    {
        if (environmentCheck != null)
        {
            environmentCheck.enabled = true;
        }
        
        ZeroMovement(inDelta);
        
        if (_controller != null)
        {
            _controller.Move(inDelta);
        }
        else
        {
            _cacheForm.position = _cacheForm.position + inDelta;
     
            ProcessGravity();

            // May call MoveDelta again to drop the character onto the NavMesh found below it.
            RaycastGroundAndPullAgent(false);

            _agent.nextPosition = _cacheForm.position;
        }
    }

    /// <summary>
    /// Sets the animator Move and Strafe parameters from the agent's desired velocity and the given
    /// offset. Motion counts only when the agent wants to move and the facing is reached or
    /// rotation is off. Otherwise _speed decays toward 0 at _deceleration per second and both
    /// targets stay 0.
    /// </summary>
    public void ZeroMovement(Vector3 inTargetOffset)
    {
        float radialForwardSpeed = 0.0f;
        float radialRightSpeed = 0.0f;
        float radialTargetForwardSpeed = 0.0f;
        float radialTargetRightSpeed = 0.0f;
        
        bool isMoving = _agent.desiredVelocity.magnitude > 0.0f && RotationReachOrCannotRotate == true;

        if (isMoving == false)
        {
            _speed = Mathf.MoveTowards(_speed, 0.0f, _deceleration * Time.deltaTime);
        }

        radialForwardSpeed = _animator.GetFloat(animParameterMove + "_HASH");
        
        if (_hasStrafeParameter == true)
        {
            radialRightSpeed = _animator.GetFloat(animParameterStrafe + "_HASH");
        }

        if (isMoving == true)
        {
            if (canMove == true)
            {
                if (Vector3.Angle(_cacheForm.forward, inTargetOffset) < slowdownInTurn)
                {
                    // The forward target ramps with speed over slowdownDistance: _speed 3 with
                    // slowdownDistance 6 gives SmoothStep(0, 1, 0.5) = 0.5. It applies only when
                    // the offset lies within slowdownInTurn degrees of the facing.
                    radialTargetForwardSpeed = Mathf.SmoothStep(0.0f, 1.0f, _speed / slowdownDistance);   
                }
            }
        
            if (_hasStrafeParameter == true)
            {
                Vector3 localRotRealtiveVelocity = _animator.transform.localRotation * inTargetOffset;
            
                // The strafe target comes from the offset's local x after the animator's local
                // rotation, clamped to -1..1 before SmoothStep.
                radialTargetRightSpeed = Mathf.SmoothStep(0.0f, 1.0f, Mathf.Clamp(localRotRealtiveVelocity.x, -1.0f, 1.0f));
            }
        }

        if (canMove == true)
        {
            // Parameters ease from their current value toward the target by SmoothStep, with
            // Time.deltaTime * slowdownTime as the fraction, so a larger slowdownTime settles
            // faster.
            _animator.SetFloat(animParameterMove + "_HASH", Mathf.SmoothStep(radialForwardSpeed, radialTargetForwardSpeed, Time.deltaTime * slowdownTime));
        }

        if (_hasStrafeParameter == true)
        {
            _animator.SetFloat(animParameterStrafe + "_HASH", Mathf.SmoothStep(radialRightSpeed, radialTargetRightSpeed, Time.deltaTime * slowdownTime));
        }
    }

    /// <summary>
    /// Called by the Animator when root motion is applied, and used in place of the Animator moving
    /// the transform itself. Turning by root motion takes priority over moving by root motion.
    /// </summary>
    public void OnAnimatorMove()
    {
        if (_control == NavMeshAgentController.ControlType.IgnoreUpdate)
        {
            return;
        }

        if (useRootMotionTurn == true)
        {
            if (canRotate == true && RotationReachOrCannotRotate == false)
            {
                // Only the animation's yaw is kept. The product below, Inverse(rotation) *
                // rotation * deltaRotation, reduces to that yaw alone, so final is the agent's
                // desired velocity turned by this frame's animated yaw, keeping only its z part.
                Quaternion deltaRotation = Quaternion.AngleAxis(_animator.deltaRotation.eulerAngles.y, Vector3.up);

                // get deltaRotation relative to world space
                Quaternion changeDiff = _cacheForm.rotation * deltaRotation;

                // c = b (inverse) * a === a - b
                Quaternion b = _cacheForm.rotation;
                Quaternion a = changeDiff;
                Quaternion dif = Quaternion.Inverse(b) * a;

                // add to the agent's move (only consider z since x and y should be handled by the NavMesh system)
                Vector3 final = dif * _agent.desiredVelocity;
                final.x = 0.0f;
                final.y = 0.0f;

                MoveDelta(final * rootMotionMoveDeltaScale);
            }
            else
            {
                // When not turning, only gravity moves the character. Vertical speed accumulates
                // until a CharacterController reports ground.
                _yVelocity += gravity.y * Time.deltaTime;
                
                MoveDelta(new Vector3(0.0f, _yVelocity * Time.deltaTime, 0.0f));
                
                if (_controller != null && _controller.isGrounded == true)
                {
                    _yVelocity = 0.0f;
                }
                
                _rotationDampVelocity = 0.0f;
            }
        }
        else if (useRootMotionMove == true)
        {
            bool moveRigidbody = false;
            
            // Root-motion movement runs only once _speed is at least 0.1; below that, speed is
            // zeroed and the character just falls. Otherwise speed comes from the Move parameter
            // divided by speedToAnimationMove, so a Move of 2 with 0.5 gives 4.
            if (_speed >= 0.1f)
            {
                if (_animator.HasParameter(animParameterMove + "_HASH") == true)
                {
                    float currentAnimationSpeed = _animator.GetFloat(animParameterMove + "_HASH");

                    _speed = currentAnimationSpeed / speedToAnimationMove;

                    if (canMove == true)
                    {
                        moveRigidbody = true;
                    }
                }
                else
                {
                    _speed = 0.0f;
                }
            }
            else
            {
                _speed = 0.0f;
            }

            if (moveRigidbody == true)
            {
                 Vector3 worldDeltaPosition = _animator.deltaPosition;
            
                // We need to fix the y position if we have a very slight slope that will keep the character from moving because of his own weight
                if (Mathf.Abs(worldDeltaPosition.y) <= 0.0001f)
                {
                    worldDeltaPosition.y = -0.001f;
                }
            
                // Map 'worldDeltaPosition' to local space
                float dx = Vector3.Dot(_cacheForm.right, worldDeltaPosition);
                float dy = Vector3.Dot(_cacheForm.up, worldDeltaPosition);
                float dz = Vector3.Dot(_cacheForm.forward, worldDeltaPosition);
                // Right, up and forward components of the animated motion in the character's own
                // axes.
                Vector3 localDeltaPosition = new Vector3(dx, dy, dz);
        
                // Low-pass filter the deltaMove
                Vector3 vLowPass = Vector3.Lerp(Vector3.zero, localDeltaPosition, 0.9f);
            
                // Accumulate distance
                worldDeltaPosition = vLowPass * _speed;
            
                // The local delta is scaled by 0.9 (the Lerp from zero), then by _speed and
                // rootMotionMoveDeltaScale. With _speed 4 and a scale of 1, a 0.1 m forward step
                // becomes 0.36 m.
                MoveDelta(worldDeltaPosition * rootMotionMoveDeltaScale);
            }
            else
            {
                _yVelocity += gravity.y * Time.deltaTime;
                MoveDelta(new Vector3(0.0f, _yVelocity * Time.deltaTime, 0.0f));
                
                if (_controller != null && _controller.isGrounded == true)
                {
                    _yVelocity = 0.0f;
                }
            }
        }
    }

    /// <summary>
    /// Manual gravity for characters without a CharacterController, stepped by fixedDeltaTime. Off
    /// links, velocity builds and the agent's baseOffset is set to -0.01; on a link, the velocity
    /// is zeroed.
    /// </summary>
    public void ProcessGravity()
    {
        if (_controller == null)
        {
            if (_agent.isOnOffMeshLink == false)
            {
                _yVelocity += gravity.y * Time.fixedDeltaTime;
                
                _agent.baseOffset = -0.01f;
            }
            else
            {
                _yVelocity = 0.0f;
            }
            
            _cacheForm.position = new Vector3(_cacheForm.position.x, _cacheForm.position.y + _yVelocity * Time.fixedDeltaTime, _cacheForm.position.z);
        }
    }
    
    /// <summary>
    /// Does nothing when raycastGroundOffset is 0 or below. The cast point is raycastGroundOffset
    /// above the character, and a physics ray down is cast only after that point has moved more
    /// than 0.2 m since the last cast. With inPullAgentToCharacter, the agent's Y is set to the
    /// ground hit.
    /// </summary>
    public void RaycastGroundAndPullAgent(bool inPullAgentToCharacter)
    {
        if (raycastGroundOffset > 0.0f)
        {
            Vector3 raycastPosition = _cacheForm.position + (Vector3.up * raycastGroundOffset);
            RaycastHit hit;

            bool moveOn = Vector3.Distance(_lastRaycastPosition, raycastPosition) > 0.2f;
            
            if (moveOn == true)
            {
                if (Physics.Raycast(raycastPosition, Vector3.down, out hit, 1000.0f, raycastLayers) == true)
                {
                    if (inPullAgentToCharacter == true)
                    {
                        Vector3 agentPosition = _agent.transform.position;
                        agentPosition.y = hit.point.y;
                        _agent.transform.position = agentPosition;
                    }
                }

                _lastRaycastPosition = raycastPosition;
            }
            
            // Without pulling the agent, the NavMesh is sampled within three times the offset (1.5
            // m for an offset of 0.5). When the sampled NavMesh lies below the character, the
            // character is moved down by the gap; it is never moved up here.
            if (inPullAgentToCharacter == false)
            {
                NavMeshHit hit2;
            
                if (NavMesh.SamplePosition(raycastPosition, out hit2, raycastGroundOffset * 3.0f, NavMesh.AllAreas) == true)
                {
                    float yDistance = _cacheForm.position.y - hit2.position.y; 
                    
                    if (hit2.position.y < _cacheForm.position.y)
                    {
                        Vector3 move = new Vector3(0, -yDistance, 0);
                        
                        MoveDelta(move); 
                    }
                }
                else
                {
                    Debug.DrawLine((raycastPosition - new Vector3(0.1f, 0.0f, 0.0f)) + (Vector3.down * raycastGroundOffset * 3.0f), (raycastPosition + new Vector3(0.1f, 0.0f, 0.0f)) + (Vector3.down * raycastGroundOffset * 3.0f), Color.magenta, 1.0f);
                    Debug.DrawLine((raycastPosition - new Vector3(0.0f, 0.0f, 0.1f)) + (Vector3.down * raycastGroundOffset * 3.0f), (raycastPosition + new Vector3(0.0f, 0.0f, 0.1f)) + (Vector3.down * raycastGroundOffset * 3.0f), Color.magenta, 1.0f);
                }
            }
        }
    }
    
    /// <summary>
    /// Only yaw changes. With rotationSmoothDampTime at or below 0 the facing snaps and outAngle is
    /// 0. Otherwise yaw moves by SmoothDampAngle using _rotationDampVelocity, and outAngle receives
    /// the quaternion dot product of the old and new rotations, not an angle in degrees.
    /// </summary>
    public virtual Quaternion RotateTowards(Vector3 inDir, out float outAngle)
    {
        inDir.y = 0f; //NEVER change y axis

        var finalRot = Quaternion.LookRotation(inDir);
        
        //just orient rotation - no smoothing needed
        if (rotationSmoothDampTime <= 0.0f)
        {
            outAngle = 0f;
            
            _cacheForm.rotation = finalRot;
            
            return finalRot;
        }

        var yRot = Mathf.SmoothDampAngle(_cacheForm.rotation.eulerAngles.y, finalRot.eulerAngles.y, ref _rotationDampVelocity, rotationSmoothDampTime);
        var yQuat = Quaternion.AngleAxis(yRot, Vector3.up);
        finalRot = yQuat;

        outAngle = Quaternion.Dot(_cacheForm.rotation, finalRot);
        
        _cacheForm.rotation = finalRot;

        return finalRot;
    }
}

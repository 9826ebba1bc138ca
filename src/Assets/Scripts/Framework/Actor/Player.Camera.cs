/*
 * Holds the player's camera and aim settings, and works out per-frame movement values from
 * velocity. CameraController picks the third-person camera through a chain of fallbacks.
 * UpdateCamera refreshes normalizedMoveVector and moving from the horizontal velocity.
 * RaycastNextDepth finds where a line of sight from just above the player toward a point first
 * meets the world, and gives back the point itself otherwise.
 */
using System;
using RootMotion.FinalIK;
using TalneRex.Camera;
using TPCamera;
using UnityEngine;

// The player's cameras and what they read from the player: speed, move direction, climb side and aims.
public partial class Player
{
    public enum UpDownClimbType { Up, Down }

    [Serializable]
    public class ActionZoneStorage
    {
        [Tooltip("Added to the ray the side offset casts toward the next depth")]
        public Vector3 _overrideRayCastOffset;
    }

    [Serializable]
    public class AimHandler
    {
        public AimIK _aimIK;
    }

    [Serializable]
    public class HeadIKController
    {
        public Transform headTarget;
        public bool headIKTargetEnabled = true;

        public void EnableHeadIKTarget(bool inEnable) { headIKTargetEnabled = inEnable; }
    }

    [Header("Camera")]
    public ThirdPersonCameraController _cameraControllerCurrent;
    [Tooltip("The camera controller used in races, and after a camera sequence ends")]
    public ThirdPersonCameraController RaceCamera;
    public CameraRootFollower.SimulationBasedFollow[] _simulationBasedFollows = new CameraRootFollower.SimulationBasedFollow[0];
    public ActionZoneStorage actionZoneStorage = new ActionZoneStorage();
    public AimHandler _bowHandler = new AimHandler();
    public AimHandler _grapplingHookHandler = new AimHandler();
    public HeadIKController _ikController = new HeadIKController();
    [Tooltip("Where the player aims from")]
    public Transform aims;
    [Tooltip("The player's mouth: what happens at the player's head (a bite, its cutscene) is placed under it")]
    public Transform mouthTrans;
    [Tooltip("The frame the camera turns the player's input into movement with")]
    public Transform controlTable;
    public UpDownClimbType _upDownClimbType;
    public Vector3 normalizedMoveVector;
    /// <summary>
    /// ~0 sets every bit, so by default the depth ray hits all layers.
    /// </summary>
    public LayerMask depthMask = ~0;
    [Tooltip("How far ahead the next depth is looked for")]
    public float nextDepthDistance = 10f;
    public bool _isRunning;
    public bool _isSprinting;
    public bool _ignorePhysics;
    public bool _climbFinished;
    public bool moving;

    // The camera set for now, else the race camera, else the world's camera rig (a player made from its prefab holds neither).
    public ThirdPersonCameraController CameraController
    {
        // The setter writes only the current slot, so assigning null falls back to the race
        // camera, then to the rig's static instance.
        get { return _cameraControllerCurrent != null ? _cameraControllerCurrent : RaceCamera != null ? RaceCamera : ThirdPersonCameraController.inst; }
        set { _cameraControllerCurrent = value; }
    }

    /// <summary>
    /// Full 3D speed, vertical part included, unlike the flattened move vector below.
    /// </summary>
    public float playerVelocity { get { return velocity.magnitude; } }

    partial void UpdateCamera()
    {
        Vector3 flat = new Vector3(velocity.x, 0f, velocity.z);
        // The threshold 0.0001 on the squared length means a horizontal speed of 0.01. For
        // velocity (0.005, 3, 0.005) the flat squared length is 0.00005, so the vector is zero and
        // moving is false even while falling.
        normalizedMoveVector = flat.sqrMagnitude > 0.0001f ? flat.normalized : Vector3.zero;
        moving = flat.sqrMagnitude > 0.0001f;
    }

    public bool IsFinishedLoading()
    {
        // Both the animator reference and its isInitialized flag must hold.
        return m_animator != null && m_animator.isInitialized;
    }

    // The point where a ray toward the target first meets the world, or the target itself.
    public Vector3 RaycastNextDepth(Vector3 inTarget)
    {
        // The ray starts one unit above the player's pivot.
        Vector3 origin = transform.position + Vector3.up;
        Vector3 direction = inTarget - origin;
        RaycastHit hit;
        // The cast reaches nextDepthDistance along the direction, not just as far as the target.
        // Raycast reports only the nearest hit, so if that hit is one of the player's own
        // colliders the target is returned. A target at the origin gives zero direction and comes
        // back unchanged.
        if (direction.sqrMagnitude > 0f && Physics.Raycast(origin, direction.normalized, out hit, nextDepthDistance, depthMask) && !hit.transform.IsChildOf(transform))
            return hit.point;
        return inTarget;
    }
}

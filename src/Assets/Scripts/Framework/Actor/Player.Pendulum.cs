/*
 * AwakePendulum fills in any unset rig references from the player's own components, once. Each
 * frame UpdatePendulum calls controller.Cache and takes the frame's displacement from the rig's
 * last and new positions. While penduluming is set, it steps the PendulumController by hand, eases
 * momentum toward the current per-second velocity, and turns the swing off when a timed end
 * passes. SetPendulum is where the controller starts and where momentum is cleared. DetectBuilding
 * raycasts for an AttachPoint and keeps it as relativeBuilding.
 */
using System;
using RootMotion.FinalIK;
using UnityEngine;

// The pendulum swing while hanging, and the rig (bones, solver and cached positions) the swing reads.
public partial class Player
{
    [Serializable]
    public class Bones
    {
        public Transform body;
        public Transform hand_L;
        public Transform hand_R;
        public Transform foot_L;
        public Transform foot_R;
        public Transform[] transforms = new Transform[0];
    }

    [Serializable]
    public class PlayerArea
    {
        public bool DoesAreaHaveItems;
        public bool DoesAreaHaveMonsters;
        public Collider exitTrigger;
    }

    // The player's rig: bones, the IK solver and animator, the positions cached each frame, and how it moves.
    [Serializable]
    public class PlayerRig
    {
        public Transform transform;
        public Bones bones = new Bones();
        public IKSolverFullBodyBiped cachedSolver;
        public Animator cachedAnimator;
        public PlayerArea currentArea;
        public Vector3 cachedPivotPosition;
        public Vector3 cachedNewPosition;
        public Vector3 cachedRelativeUpDelta = Vector3.up;
        public Vector3 cachedSafePosition;
        public Vector3 _lastPosition;
        public float speed;

        public Vector3 ForwardVector { get { return transform != null ? transform.forward : Vector3.forward; } }
        /// <summary>
        /// This is the raw distance moved between the last two Cache calls, not a per-second speed,
        /// given in the rig's local axes. It is zero while no transform is set.
        /// </summary>
        public Vector3 DirectionMovementVector { get { return transform != null ? transform.InverseTransformDirection(cachedNewPosition - _lastPosition) : Vector3.zero; } }

        // Caches where the rig is this frame: the pivot between the hands and the safe spot under the body.
        public void Cache(float inDeltaTime)
        {
            // With no transform, every cached value keeps what the previous call left.
            if (transform == null)
                return;
            // The old position must move into _lastPosition before the new one is read. On the
            // first call, _lastPosition takes the serialized cachedNewPosition, so the first speed
            // is measured from that point.
            _lastPosition = cachedNewPosition;
            cachedNewPosition = transform.position;
            // For example, moving 0.1 units in a 0.02 s frame gives 5 units per second. A zero
            // delta time gives 0 instead of dividing by zero.
            speed = inDeltaTime > 0f ? Vector3.Distance(cachedNewPosition, _lastPosition) / inDeltaTime : 0f;
            // If only the right hand is set, or neither hand is, the pivot keeps its previous
            // value.
            if (bones.hand_L != null && bones.hand_R != null)
                cachedPivotPosition = (bones.hand_L.position + bones.hand_R.position) * 0.5f;
            else if (bones.hand_L != null)
                cachedPivotPosition = bones.hand_L.position;
            // For example, a pivot 1.8 above the rig gives (0, 1.8, 0). A length under 0.01
            // (squared 0.0001) falls back to straight up, so the delta always has a direction.
            cachedRelativeUpDelta = cachedPivotPosition - cachedNewPosition;
            if (cachedRelativeUpDelta.sqrMagnitude < 0.0001f)
                cachedRelativeUpDelta = Vector3.up;
            // Without a body bone, the safe position keeps its last value.
            if (bones.body != null)
                cachedSafePosition = bones.body.position;
        }
    }

    // Where the camera looks while the player looks at something.
    [Serializable]
    public class FocusController
    {
        public Transform focus;
        public Transform secondFocus;
        public float duration;
        public float _startTime;

        public void DOSetCameraFocus(Transform inFocus, Transform inSecondFocus, float inDuration)
        {
            focus = inFocus;
            secondFocus = inSecondFocus;
            duration = inDuration;
            _startTime = Time.time;
        }

        public void ResetFocus()
        {
            focus = null;
            secondFocus = null;
        }
    }

    [Serializable]
    public class RepositionVariables
    {
        public Vector3 axis;
        public float degree = -90f;
    }

    // A direction curved over time, one curve per axis, read once per time: Evaluate_cached gives the same answer for the same time.
    [Serializable]
    public class CachedCurve
    {
        public AnimationCurve x = AnimationCurve.Constant(0f, 1f, 0f);
        public AnimationCurve y = AnimationCurve.Constant(0f, 1f, 0f);
        /// <summary>
        /// With these default curves, every time evaluates to (0, 0, 1).
        /// </summary>
        public AnimationCurve z = AnimationCurve.Constant(0f, 1f, 1f);
        /// <summary>
        /// NaN compares unequal to every float, so the first call always evaluates. A NaN time
        /// would evaluate again on every call.
        /// </summary>
        public float _cachedTime = float.NaN;
        public Vector3 _cachedValue;

        public Vector3 Evaluate_cached(float inTime)
        {
            // The comparison is exact, so times that differ even slightly are evaluated again.
            if (inTime != _cachedTime)
            {
                _cachedTime = inTime;
                _cachedValue = new Vector3(x.Evaluate(inTime), y.Evaluate(inTime), z.Evaluate(inTime));
            }
            return _cachedValue;
        }
    }

    [Header("Pendulum")]
    public PlayerRig controller = new PlayerRig();
    public FocusController focusController = new FocusController();
    public PendulumController pendulumController;
    public RepositionVariables repositionVariables = new RepositionVariables();
    public CachedCurve bodyToHandOverride = new CachedCurve();
    public AttachPoint relativeBuilding;
    public Transform head;
    public Transform bagAttach;
    /// <summary>
    /// ~0 sets every layer bit, so by default the masked raycast can hit any layer.
    /// </summary>
    public LayerMask buildingMask = ~0;
    public Vector3 momentum;
    public Vector3 goalToClimb;
    public Vector3 cachedNewPosition;
    public Quaternion currentViewRotation = Quaternion.identity;
    public bool penduluming;
    public float _pendulumEndTime;

    partial void AwakePendulum()
    {
        // Each reference is filled only when unset, so values set in the inspector win.
        if (controller.transform == null)
            controller.transform = transform;
        if (controller.cachedAnimator == null)
            controller.cachedAnimator = m_animator != null ? m_animator : GetComponentInChildren<Animator>();
        if (controller.cachedSolver == null)
        {
            FullBodyBipedIK ik = GetComponentInChildren<FullBodyBipedIK>();
            if (ik != null)
                controller.cachedSolver = ik.solver;
        }
        if (bagAttach == null)
            bagAttach = controller.bones.body != null ? controller.bones.body : transform;
        // GetBoneTransform finds the head only on a humanoid rig; otherwise head stays null.
        if (head == null && controller.cachedAnimator != null)
            head = controller.cachedAnimator.GetBoneTransform(HumanBodyBones.Head);
        // Init runs last, so the rig references it may read are already filled in.
        if (pendulumController != null)
            pendulumController.Init(this);
    }

    partial void UpdatePendulum()
    {
        controller.Cache(Time.deltaTime);
        // Unlike controller.cachedNewPosition, this field holds this frame's displacement, not a
        // position.
        cachedNewPosition = controller.cachedNewPosition - controller._lastPosition;
        if (penduluming)
        {
            if (pendulumController != null)
                pendulumController.ManualUpdate(false);
            // A Lerp of 0.5 closes half the gap each frame. Starting from zero with a steady
            // (4,0,0) per second, momentum goes to (2,0,0) and then (3,0,0). The Max guards
            // against a zero delta time.
            momentum = Vector3.Lerp(momentum, cachedNewPosition / Mathf.Max(Time.deltaTime, 0.0001f), 0.5f);
            // An end time of 0 marks an untimed swing, which runs until it is turned off.
            if (_pendulumEndTime > 0f && Time.time >= _pendulumEndTime)
                SetPendulum(false, 0f);
        }
    }

    // Turns the pendulum swing on, for the given seconds when above 0, or off; the swing starts as it turns on and the
    // player's frame swings it while on.
    public void SetPendulum(bool inActive, float inDuration)
    {
        // Only a change from off to on starts the controller. A repeated call while already
        // swinging does not restart it, but it does reset the end time.
        if (inActive && !penduluming && pendulumController != null)
            pendulumController.StartPendulum();
        penduluming = inActive;
        // For example, a duration of 3 at time 10 ends the swing at 13. A duration of zero or less
        // keeps it going until SetPendulum(false).
        _pendulumEndTime = inActive && inDuration > 0f ? Time.time + inDuration : 0f;
        if (!inActive)
            momentum = Vector3.zero;
    }

    public void TriggerPendulum()
    {
        SetPendulum(true, 0f);
    }

    // Casts the ray for a building to hang from; the attach point found becomes the relative building.
    public bool DetectBuilding(Ray inRay, bool inUseMask, out AttachPoint outAttachPoint)
    {
        outAttachPoint = null;
        RaycastHit hit;
        // The ray has no length limit. Without the mask it uses Unity's default raycast layers.
        if (!Physics.Raycast(inRay, out hit, float.PositiveInfinity, inUseMask ? (int)buildingMask : Physics.DefaultRaycastLayers))
            return false;
        outAttachPoint = hit.transform.GetComponentInParent<AttachPoint>();
        if (outAttachPoint == null)
            return false;
        // relativeBuilding changes only on success; a miss, or a hit with no AttachPoint, keeps
        // the previous one.
        relativeBuilding = outAttachPoint;
        return true;
    }
}

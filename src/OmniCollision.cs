/*
 * Keeps a character attached to surfaces through attach points, each tying a transform on the
 * character to a target and a cast distance. Awake works out whether the body is driven by a
 * CharacterController or by a Rigidbody with a CapsuleCollider. It then prepares the native
 * raycast buffers and builds the attach point list with EnsureAttachPoint. ManualUpdate hands each
 * point to the Process method matching the body, and that method moves the body by the point's
 * shift. TryRelativeTargets re-positions the points and casts a ray from each toward its target to
 * record a fresh hit. OnDestroy frees the native buffers Awake set up.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Runtime.CompilerServices;
using Unity.Collections;

public class OmniCollision : MonoBehaviour
{
    /// <summary>
    /// TryRelativeTargets lifts both ends of its rays by this distance along the object's up axis.
    /// </summary>
    public const float RelativeRayDistance = 20f;

    [Tooltip("The slope limit we want to use for character controller during collision update")]
    public float characterControllerSlopeLimit;
    [Tooltip("The step offset we want to use for character controller during collision update")]
    public float characterControllerStepOffset;

    public Transform _cacheForm;
    public CharacterController _cacheController;
    /// <summary>
    /// Each shift is rotated by this transform's localRotation before CharacterController.Move. It
    /// falls back to the controller's own transform.
    /// </summary>
    public Transform _ccForm;
    public Rigidbody _cacheRigidbody;
    /// <summary>
    /// Supplies the rotation passed to GetShift on the rigidbody path. It is set from a child
    /// capsule or a non-kinematic child rigidbody.
    /// </summary>
    public Transform _rigidForm;
    public CapsuleCollider _cacheCapsule;

    /// <summary>
    /// EnsureAttachPoint keeps this sorted so that points whose onForm has more children come
    /// first. Every entry's onForm is this transform or one of its descendants.
    /// </summary>
    public AttachPoint[] _attachPoints = new AttachPoint[0];
    public Vector3[] _castDirections = new Vector3[0];
    /// <summary>
    /// Awake sets these up through ContextRaycastCommand.EnsureNativeArray only when the component
    /// is enabled. A default NativeArray has Length 0, which makes ManualUpdate process no points.
    /// </summary>
    public NativeArray<RaycastHit> _results;
    public NativeArray<RaycastCommand> _commands;

    public CharacterController CacheController { [MethodImpl(MethodImplOptions.NoInlining)] set => _cacheController = value; }
    public Rigidbody CacheRigidbody { [MethodImpl(MethodImplOptions.NoInlining)] set => _cacheRigidbody = value; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // Components on this object are cached first. The child checks below can replace them,
        // since GetComponentInChildren also searches this object.
        if (GetComponent<CharacterController>()) CacheController = GetComponent<CharacterController>();
        if (GetComponent<Rigidbody>()) CacheRigidbody = GetComponent<Rigidbody>();


        // The edit-time helper component is destroyed immediately in Awake.
        if (GetComponent<OmniCollisionEdit>()) DestroyImmediate(GetComponent<OmniCollisionEdit>());
        // A trigger controller in a child is reported but still adopted, and its transform becomes
        // _ccForm.
        if (GetComponentInChildren<CharacterController>() && GetComponentInChildren<CharacterController>().isTrigger)
        {
            Hacker.PrintError("Don't set Character Controller as trigger in child.", GetComponentInChildren<CharacterController>());
            CacheController = GetComponentInChildren<CharacterController>();
            _ccForm = GetComponentInChildren<CharacterController>().transform;
        }
        if (_cacheController && !_ccForm) _ccForm = _cacheController.transform;

        // A non-kinematic rigidbody in a child is likewise reported but still cached, with its
        // transform as _rigidForm.
        if (GetComponentInChildren<Rigidbody>() && !GetComponentInChildren<Rigidbody>().isKinematic)
        {
            Hacker.PrintError("Setting the Rigidbody in the child is not allow with OmniCollision.", GetComponentInChildren<Rigidbody>());
            CacheRigidbody = GetComponentInChildren<Rigidbody>();
            _rigidForm = GetComponentInChildren<Rigidbody>().transform;
        }
        // A capsule anywhere in the hierarchy sets _rigidForm. With a rigidbody cached, the first
        // capsule is taken after an error is reported. Otherwise the first capsule found is kept
        // and each further one logs an error.
        if (GetComponentInChildren<CapsuleCollider>())
        {
            _rigidForm = GetComponentInChildren<CapsuleCollider>().transform;
            if (_cacheRigidbody)
            {
                Hacker.PrintError($"Can not set {GetComponentInChildren<CapsuleCollider>()} in child with OmniCollision. For child's collider, use {nameof(MeshCollision)} with rigidbody's inKinematic.", GetComponentInChildren<CapsuleCollider>());
                _cacheCapsule = GetComponentInChildren<CapsuleCollider>();
            }
            else
            {
                foreach (var insideCapsule in GetComponentsInChildren<CapsuleCollider>())
                {
                    if (_cacheCapsule == null)
                    {
                        _cacheCapsule = insideCapsule;
                    }
                    else if (_cacheCapsule != null)
                    {
                        Hacker.LogError($"{transform} Has more than one {nameof(CapsuleCollider)}. It can only contain one, check prefab.");
                    }
                }
            }
        }

        // A disabled component skips the buffers and attach points, but the body and collider
        // references above stay cached.
        if (!enabled) return;
        _cacheForm = transform;

        ContextRaycastCommand.EnsureNativeArray(ref _results);
        ContextRaycastCommand.EnsureNativeArray(ref _commands);


        // Runs last because it reads _cacheController, _ccForm, _cacheCapsule and _rigidForm from
        // above.
        EnsureAttachPoint();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        // Native arrays hold unmanaged memory and must be disposed explicitly. IsCreated skips
        // buffers that were never set up because Awake returned early.
        if (_results.IsCreated) _results.Dispose();
        if (_commands.IsCreated) _commands.Dispose();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 ManualUpdate(bool inAllowOneFrame = false)
    {
        Vector3 finalShift = new Vector3(0, 0, 0);

        // Both branches yield the smaller of the two lengths. For example, 5 points and 3 results
        // process only the first 3 points.
        var resultLength = _attachPoints.Length == _results.Length ? _results.Length : Mathf.Min(_attachPoints.Length, _results.Length);
        for (int i = 0; i < resultLength; ++i)
        {
            if (i < _attachPoints.Length)
            {
                AttachPoint attachPoint = _attachPoints[i];

                // A CharacterController takes precedence, and the rigidbody path runs only without
                // one. Each Process method moves the body itself, and their return values are not
                // used here.
                if (_cacheController && _ccForm) CCProcessAttachPoint(attachPoint, finalShift, inAllowOneFrame);
                else if (_cacheRigidbody && _rigidForm) RigidBodyProcessAttachPoint(attachPoint, finalShift, inAllowOneFrame);
            }
        }
        if (_cacheController) _cacheController.Move(finalShift);
        return finalShift;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TryRelativeTargets()
    {
        // Casts from each point's own position with no extra ray offset.
        TryRelativeTargets(Vector3.zero);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TryRelativeTargets(Vector3 inRayStart)
    {
        // Order matters here. Points are re-positioned and the body moved first, and only then is
        // the previous hit info cleared before casting again.
        ResetAllAttachPoint();
        ManualUpdate();

        foreach (var it in _attachPoints) it.ResetInfo();

        Vector3 offset = (transform.rotation * Vector3.up) * RelativeRayDistance;

        for (int i = 0; i < _attachPoints.Length; ++i)
        {
            AttachPoint attachPoint = _attachPoints[i];

            Vector3 rayStart = attachPoint.onForm.position + offset + inRayStart;
            // The up offset is added to both ends, so the direction is the target position minus
            // the onForm position minus inRayStart. The cast length adds _fixDistance to that
            // distance so the ray can reach past the target.
            Vector3 rayDirection = attachPoint.targetForm.position + offset - rayStart;

            Physics.Raycast(rayStart, rayDirection, out RaycastHit hitInfo, rayDirection.magnitude + attachPoint._fixDistance, attachPoint.castLayerMask, QueryTriggerInteraction.Ignore);

            // A missed Raycast leaves hitInfo at its default, whose point is zero, so a zero point
            // is read as no hit.
            if (hitInfo.point != Vector3.zero)
            {
                attachPoint._result = hitInfo;
                attachPoint.isHit = true;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetAllAttachPoint()
    {
        if (_attachPoints == null) return;
        for (int i = 0; i < _attachPoints.Length; ++i)
        {
            if (_attachPoints[i].onForm == null) continue;
            // A point without a target falls back to its own transform before DistancePositioning
            // runs.
            if (_attachPoints[i].targetForm == null) _attachPoints[i].targetForm = _attachPoints[i].onForm;
            _attachPoints[i].DistancePositioning();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CCProcessAttachPoint(AttachPoint inAttachPoint, Vector3 inShifted, bool inAllowOneFrame = false)
    {
        // With uniteRotationForceReliability set, the rotation passed to GetShift first turns the
        // point's vector toward the direction halfway between the object's up and world down.
        bool changed = false;
        //Move it's form so that the point is alway at its targetPoint.
        Vector3 shift = inAttachPoint.GetShift(inAttachPoint.uniteRotationForceReliability
            ? Quaternion.FromToRotation(inAttachPoint.vector, (transform.up + Vector3.down) * 0.5f) * _cacheForm.rotation
            : _cacheForm.rotation) + inShifted;

                // NaN components are zeroed before the shift can reach CharacterController.Move.
                if (float.IsNaN(shift.x)) shift.x = 0;
        if (float.IsNaN(shift.y)) shift.y = 0;
        if (float.IsNaN(shift.z)) shift.z = 0;
        // The clamp applies only beyond twice canShiftDistance and then cuts to canShiftDistance
        // itself. With canShiftDistance 0.5, a shift of length 1.2 becomes 0.5, while a shift of
        // 0.9 passes unchanged.
        if (shift.sqrMagnitude > (inAttachPoint.canShiftDistance * inAttachPoint.canShiftDistance) * 4)
        {
            shift = (float.IsNaN(inAttachPoint.canShiftDistance) ? shift.normalized : shift.normalized * inAttachPoint.canShiftDistance);
        }

        bool down = shift.y < 0;
        // The shift is treated as a rate scaled by delta time times 90, so a shift of 0.5 at 1/60
        // s moves 0.5 × 90 / 60 = 0.75 units. inAllowOneFrame swaps in
        // GlobalSpeed.OneFrameFixedDeltaTime for Time.deltaTime.
        if (shift.sqrMagnitude > 0 || (down && _cacheController.slopeLimit != characterControllerSlopeLimit))
        {
            changed |= (_cacheController.Move((_ccForm.localRotation * shift)
                * (inAllowOneFrame ? GlobalSpeed.OneFrameFixedDeltaTime : Time.deltaTime) * 90f) & CollisionFlags.Below) != 0;
        }
        // When the hit position is nonzero, any downward shift also counts as a change, even
        // without contact below.
        if (inAttachPoint.GetHitPosition() != 0)
        {
            changed |= shift.y < 0;
        }
        return changed;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool RigidBodyProcessAttachPoint(AttachPoint inAttachPoint, Vector3 inShifted, bool inAllowOneFrame = false)
    {
        // Computes the shift the same way as the controller path, using _rigidForm and the
        // rigidbody's up.
        Vector3 shift = inAttachPoint.GetShift(inAttachPoint.uniteRotationForceReliability
            ? Quaternion.FromToRotation(inAttachPoint.vector, (_cacheRigidbody.transform.up + Vector3.down) * 0.5f) * _rigidForm.rotation
            : _rigidForm.rotation) + inShifted;

        if (shift.sqrMagnitude > (inAttachPoint.canShiftDistance * inAttachPoint.canShiftDistance) * 4)
        {
            shift = (float.IsNaN(inAttachPoint.canShiftDistance) ? shift.normalized : shift.normalized * inAttachPoint.canShiftDistance);
        }
        if (shift.sqrMagnitude > 0)
        {
            // Moves in the rigidbody's own rotation frame with the same delta time × 90 scaling,
            // and reports true whenever the shift is nonzero.
            _cacheRigidbody.MovePosition(_cacheRigidbody.position + _cacheRigidbody.rotation * shift
                * (inAllowOneFrame ? GlobalSpeed.OneFrameFixedDeltaTime : Time.deltaTime) * 90f);
            return true;
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EnsureAttachPoint()
    {
        List<AttachPoint> tmpAttachPoints = new List<AttachPoint>();
        // Works on a copy so existing points can be adjusted and new ones appended before the
        // array is replaced at the end.
        tmpAttachPoints.AddRange(_attachPoints);

        if (_cacheController)
        {
            var allActiveTransforms = new List<Transform>();
            // The candidate transforms are the controller's transform (or this one) plus every
            // existing point's onForm. Each candidate without a matching point gets a new one.
            allActiveTransforms.Add(_ccForm ? _ccForm : transform);
            for (int i = 0; i < _attachPoints.Length; ++i)
            {
                if (_attachPoints[i] == null || _attachPoints[i].onForm == null) continue;
                allActiveTransforms.Add(_attachPoints[i].onForm);
            }

            for (int i = 0; i < allActiveTransforms.Count; ++i)
            {
                // The default hit point sits half the controller height up the local Y axis.
                var tmpSpherePoint = new Vector3(0, _cacheController.height / 2f, 0);

                bool detected = false;
                for (int j = 0; j < tmpAttachPoints.Count; ++j)
                {
                    if (tmpAttachPoints[j] == null) continue;
                    detected |= tmpAttachPoints[j].onForm == allActiveTransforms[i];
                    // A point still attached to the parent of a candidate is moved down onto that
                    // candidate. Otherwise, a zero originalHitPoint receives the default.
                    if (tmpAttachPoints[j].onForm == allActiveTransforms[i].transform.parent)
                        tmpAttachPoints[j].onForm = allActiveTransforms[i];
                    else if (tmpAttachPoints[j].originalHitPoint.sqrMagnitude <= 0)
                        tmpAttachPoints[j].originalHitPoint = tmpSpherePoint;

                    // The default cast reach is half the height plus one diameter, so height 2 and
                    // radius 0.5 give 1 + 1 = 2.
                    if (tmpAttachPoints[j]._fixDistance == 0)
                        tmpAttachPoints[j]._fixDistance = _cacheController.height / 2f + _cacheController.radius * 2f;

                    tmpAttachPoints[j].DistancePositioning();
                }
                // No point was found on this transform, so one is created with the same defaults.
                if (detected == false)
                {
                    var tmpAttachPoint = new AttachPoint();
                    tmpAttachPoint.onForm = allActiveTransforms[i];
                    tmpAttachPoint.originalHitPoint = tmpSpherePoint;

                    if (tmpAttachPoint._fixDistance == 0)
                        tmpAttachPoint._fixDistance = _cacheController.height / 2f + _cacheController.radius * 2f;

                    tmpAttachPoint.DistancePositioning();

                    tmpAttachPoints.Add(tmpAttachPoint);
                }
            }
        }
        else if (_cacheRigidbody && _cacheCapsule)
        {
            var allActiveTransforms = new List<Transform>();
            allActiveTransforms.Add(_rigidForm ? _rigidForm : transform);
            for (int i = 0; i < _attachPoints.Length; ++i)
            {
                if (_attachPoints[i] == null || _attachPoints[i].onForm == null) continue;
                allActiveTransforms.Add(_attachPoints[i].onForm);
            }

            for (int i = 0; i < allActiveTransforms.Count; ++i)
            {
                var tmpSpherePoint = new Vector3(0, _cacheCapsule.height / 2f, 0);

                bool detected = false;
                for (int j = 0; j < tmpAttachPoints.Count; ++j)
                {
                    if (tmpAttachPoints[j] == null) continue;
                    detected |= tmpAttachPoints[j].onForm == allActiveTransforms[i];
                    if (tmpAttachPoints[j].onForm == allActiveTransforms[i].transform.parent)
                        tmpAttachPoints[j].onForm = allActiveTransforms[i];
                    else if (tmpAttachPoints[j].originalHitPoint.sqrMagnitude <= 0)
                        tmpAttachPoints[j].originalHitPoint = tmpSpherePoint;

                    if (tmpAttachPoints[j]._fixDistance == 0)
                        tmpAttachPoints[j]._fixDistance = _cacheCapsule.height / 2f + _cacheCapsule.radius * 2f;

                    tmpAttachPoints[j].DistancePositioning();
                }
                if (detected == false)
                {
                    var tmpAttachPoint = new AttachPoint();
                    tmpAttachPoint.onForm = allActiveTransforms[i];
                    tmpAttachPoint.originalHitPoint = tmpSpherePoint;

                    if (tmpAttachPoint._fixDistance == 0)
                        tmpAttachPoint._fixDistance = _cacheCapsule.height / 2f + _cacheCapsule.radius * 2f;

                    tmpAttachPoint.DistancePositioning();

                    tmpAttachPoints.Add(tmpAttachPoint);
                }
            }
        }
        // OrderBy is stable and sorts ascending on negative child count. An onForm with 3 children
        // (key −3) comes before one with none (key 0), and null points or points without onForm
        // (key 1) go last.
        tmpAttachPoints = tmpAttachPoints.OrderBy(x => x == null || x.onForm == null ? 1 : -x.onForm.childCount).ToList();
        // Walks backwards so RemoveAt does not shift entries not yet visited. It drops null
        // points, points without onForm, and points outside this object's hierarchy.
        for (int i = tmpAttachPoints.Count - 1; i >= 0; --i)
        {
            if (tmpAttachPoints[i] == null || tmpAttachPoints[i].onForm == null || (tmpAttachPoints[i].onForm != transform && !tmpAttachPoints[i].onForm.IsChildOf(transform))) tmpAttachPoints.RemoveAt(i);
        }


        _attachPoints = tmpAttachPoints.ToArray();
    }

}

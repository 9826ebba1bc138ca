/*
 * Marks where a limb attaches, keeping the pose on target, which is a separate transform when one
 * is set and this object's own otherwise. The parenting methods move target onto surfaces and
 * record the MeshCollision under a hit. The cast fields (isHit, _result, onForm, originalHitPoint)
 * feed GetShift, GetHitPosition and InClimbZone, so a stale hit stays in use until ResetInfo
 * clears it.
 */
using UnityEngine;

public class AttachPoint : MonoBehaviour
{
    /// <summary>
    /// ~0 sets every bit, so all layers are included.
    /// </summary>
    public static LayerMask attachLimit = ~0;
    // The name of the attach point in the left hand.
    public const string LeftHand = "LeftHand";

    public Transform _target;
    public Transform building;
    public Item currentItem;
    public MeshCollision _meshCollision;
    public Quaternion _inversationRelativeRotation = Quaternion.identity;

    public Transform onForm;
    public Transform targetForm;
    public Vector3 originalHitPoint;
    public float _fixDistance;
    public LayerMask castLayerMask = ~0;
    public RaycastHit _result;
    public bool isHit;
    public bool uniteRotationForceReliability;
    public Vector3 vector;
    /// <summary>
    /// NaN compares false with every number until a real value is set.
    /// </summary>
    public float canShiftDistance = float.NaN;

    public RaycastHit _lastCastInfo;
    public bool _recordEffectorVelocity;
    public bool sendBonePriority;
    public bool afz;
    public Transform _closestBone;
    public Transform _lastValidBone;
    public Vector3 _lastPosition;

    public AttachPoint() { }

    /// <summary>
    /// The new GameObject is parented with worldPositionStays false, so it sits at inParent's
    /// origin.
    /// </summary>
    public AttachPoint(string inName, Transform inParent)
    {
        _target = new GameObject(inName).transform;
        _target.SetParent(inParent, false);
    }

    /// <summary>
    /// The Unity null check also covers a destroyed target, which makes it fall back to this
    /// transform.
    /// </summary>
    public Transform target { get => _target != null ? _target : transform; set => _target = value; }
    public Vector3 point => target.position;
    public Item CurrentItem => currentItem;
    public MeshCollision utilizedMeshCollision => _meshCollision;
    public MeshCollision FollowCollision => _meshCollision;
    public DeformCollision GetDeformFollow => _meshCollision as DeformCollision;
    public int Index { get; set; }

    /// <summary>
    /// Snaps target to inParent's origin with no rotation and drops the surface link; with no
    /// _target set, this moves the object's own transform.
    /// </summary>
    public void Reset(Transform inParent)
    {
        target.SetParent(inParent, false);
        target.localPosition = Vector3.zero;
        target.localRotation = Quaternion.identity;
        _meshCollision = null;
        _inversationRelativeRotation = Quaternion.identity;
    }

    /// <summary>
    /// Reparenting keeps the world pose and then copies the source's world pose, so target ends
    /// under the same parent at the same place.
    /// </summary>
    public void Copy(AttachPoint inSource, bool inIncludeTransform)
    {
        _meshCollision = inSource._meshCollision;
        _inversationRelativeRotation = inSource._inversationRelativeRotation;
        if (!inIncludeTransform) return;
        target.SetParent(inSource.target.parent, true);
        target.SetPositionAndRotation(inSource.target.position, inSource.target.rotation);
    }

    public bool AttachDynamic(bool inAttach)
    {
        // When not asked, or with no surface recorded, target is left where it is.
        if (!inAttach || _meshCollision == null) return false;
        target.SetParent(_meshCollision.transform, true);
        return true;
    }

    public void ParentTransform(RaycastHit inHit, Vector3 inPosition, Quaternion inRotation)
    {
        // The MeshCollision may sit on a parent of the collider; a hit with no collider clears it.
        _meshCollision = inHit.collider != null ? inHit.collider.GetComponentInParent<MeshCollision>() : null;
        // With no hit transform, target keeps its parent but is still moved.
        if (inHit.transform != null) target.SetParent(inHit.transform, true);
        target.SetPositionAndRotation(inPosition, inRotation);
    }

    public void ParentTransform(Vector3 inPosition, Quaternion inRotation) => target.SetPositionAndRotation(inPosition, inRotation);
    /// <summary>
    /// Turns target's up axis onto the normal; a normal of (0,0,1) points up along world forward.
    /// </summary>
    public void ParentTransform(Vector3 inPoint, Vector3 inNormal) => target.SetPositionAndRotation(inPoint, Quaternion.FromToRotation(Vector3.up, inNormal));

    public void ResetInfo()
    {
        isHit = false;
        _result = default;
    }

    public void DistancePositioning()
    {
        if (onForm == null) return;
        vector = onForm.rotation * originalHitPoint;
        // A zero vector stays zero; otherwise its length becomes _fixDistance: (0,2,0) with
        // identity rotation and 0.5 gives (0,0.5,0).
        if (vector.sqrMagnitude > 0) vector = vector.normalized * _fixDistance;
    }

    public Vector3 GetShift(Quaternion inRotation)
    {
        if (!isHit || onForm == null) return Vector3.zero;
        // The gap between the actual hit and the predicted one, in inRotation's frame: onForm at
        // the origin, identity rotation, originalHitPoint (0,0,1) and a hit at (0,0,1.2) give
        // (0,0,0.2).
        return Quaternion.Inverse(inRotation) * (_result.point - (onForm.position + inRotation * originalHitPoint));
    }

    public float GetHitPosition() => isHit ? _result.distance : 0f;

    // The hold found lies on a painted climb area.
    public bool InClimbZone()
    {
        if (!isHit || _result.collider == null) return false;
        MeshCollision meshCollision = _result.collider.GetComponentInParent<MeshCollision>();
        // Tests the triangle the cast struck against the painted area.
        return meshCollision != null && meshCollision.IsClimbArea(_result.triangleIndex);
    }

    /// <summary>
    /// True only for a valid bone that is this object or its parent.
    /// </summary>
    public bool IsClosestEffectorPoint(Vector3 inPosition, Transform inClosestBone, bool inValidBone)
        => inValidBone && inClosestBone != null && (inClosestBone == transform || inClosestBone == transform.parent);

    public void ForceClosestBone(Transform inBone) => _closestBone = inBone;
    /// <summary>
    /// Copies the current closest bone, even when it is null.
    /// </summary>
    public void StoreLastValidBone() => _lastValidBone = _closestBone;
    public void SetBonePriority(bool inSend) => sendBonePriority = inSend;
    public void ResetLastPosition() => _lastPosition = target.position;
    public void Disable() => gameObject.SetActive(false);
}

using UnityEngine;

// The casts behind TryRaycast: each one looks along the ray for one kind of hold and, when found, puts the target on it.
public partial class EffectorAction
{
    public bool tryPullingUp(TargetDetail outResult, Vector3 inRayStart, Vector3 inRayDirection, float inDistance, Quaternion inBodyRotation, bool inUseBodyRotation, Vector3 inPostWallRotate, bool inIgnoreCollisionArea)
    {
        if (!Physics.Raycast(inRayStart, inRayDirection, out RaycastHit hit, inDistance, Const.Collision_Mask))
            return false;
        MeshCollision meshCollision = hit.collider.GetComponentInParent<MeshCollision>();
        if (meshCollision == null || (!inIgnoreCollisionArea && !meshCollision.IsClimbArea(hit.triangleIndex)))
            return false;
        meshCollision._triangleIndex = hit.triangleIndex;
        return AttachTarget(outResult, hit, inBodyRotation, inUseBodyRotation, inPostWallRotate);
    }

    public bool tryDefaultPlatform(TargetDetail outResult, Vector3 inRayStart, Vector3 inRayDirection, float inDistance, Quaternion inBodyRotation, bool inUseBodyRotation)
    {
        return Physics.Raycast(inRayStart, inRayDirection, out RaycastHit hit, inDistance, Const.DefaultMovementMask)
            && AttachTarget(outResult, hit, inBodyRotation, inUseBodyRotation, Vector3.zero);
    }

    public bool tryOtherAttachPoint(TargetDetail outResult, Vector3 inRayStart, Vector3 inRayDirection, float inDistance, Quaternion inBodyRotation, bool inUseBodyRotation)
    {
        return Physics.Raycast(inRayStart, inRayDirection, out RaycastHit hit, inDistance, Const.Collision_Mask)
            && hit.collider.GetComponentInParent<IKAttachPoint>() != null
            && AttachTarget(outResult, hit, inBodyRotation, inUseBodyRotation, Vector3.zero);
    }

    // Faces the target into the surface (or keeps the body's rotation), turned by the post rotate.
    public bool AttachTarget(TargetDetail outResult, RaycastHit inHit, Quaternion inBodyRotation, bool inUseBodyRotation, Vector3 inPostWallRotate)
    {
        _hit = inHit;
        if (outResult == null)
            return true;
        Quaternion rotation = inUseBodyRotation ? inBodyRotation : Quaternion.LookRotation(-inHit.normal, Vector3.up);
        outResult.attachPoint.ParentTransform(inHit, inHit.point, rotation * Quaternion.Euler(inPostWallRotate));
        outResult.relativeSurfaceNormal = Quaternion.Inverse(inHit.transform.rotation) * inHit.normal;
        return true;
    }

    // The rotation the limb takes on the target body, none when the bodies' rotations are not valid.
    public Quaternion? GetTargetRotation(Quaternion inBodyRotation, Quaternion inTargetBodyRotation)
    {
        if (IsZero(inBodyRotation) || IsZero(inTargetBodyRotation))
            return null;
        return inTargetBodyRotation;
    }

    static bool IsZero(Quaternion q) { return q.x == 0f && q.y == 0f && q.z == 0f && q.w == 0f; }
}

using UnityEngine;

// Finding a hold for a hand: a cast from the hand's centre along a direction that takes the first surface facing back enough.
public partial class EffectorAction
{
    public struct StickingHit
    {
        public RaycastHit hit;
        public Vector3 point;
        public Vector3 normal;

        public float distance { get { return hit.distance; } }
    }

    public static bool FindStickingPoint(Vector3 inOrigin, Vector3 inDirection, Vector3 inUp, float inStartOffset, bool inUseSphere, float inMaxAngle,
        float inDistance, float inRadius, int inLayerMask, bool inCanClimbOnSelf, out StickingHit outHit, out Transform outParent, out Transform outParentHand)
    {
        outHit = default(StickingHit);
        outParent = outParentHand = null;
        Vector3 start = inOrigin + inDirection.normalized * inStartOffset;
        RaycastHit hit;
        bool found = inUseSphere && inRadius > 0f
            ? Physics.SphereCast(start, inRadius, inDirection, out hit, inDistance, inLayerMask)
            : Physics.Raycast(start, inDirection, out hit, inDistance, inLayerMask);
        if (!found || Vector3.Angle(-hit.normal, inDirection) > inMaxAngle)
            return false;
        if (!inCanClimbOnSelf && Player.IsAncestor(hit.transform))
            return false;
        outHit = new StickingHit { hit = hit, point = hit.point, normal = hit.normal };
        outParent = hit.transform;
        outParentHand = hit.collider.transform;
        return true;
    }
}

// The masks of what hands may hold on to.
public static class LayerMasks
{
    public static readonly int terrainClimb = Physics.DefaultRaycastLayers;
    public static readonly int interiorSection = LayerMask.GetMask("InteriorSection");
}

// A surface cast that found nothing: no hold, facing the given way.
public static class ClimbSurface
{
    public static EffectorAction.StickingHit CreateCustomMiss(float inDistance, Quaternion direction)
    {
        Vector3 facing = direction * Vector3.forward;
        return new EffectorAction.StickingHit { point = facing * inDistance, normal = -facing };
    }
}

// Something that hears when the player catches on to it; it keeps that the player caught on directly until the catch ends.
public class KillCollisionReceiver : MonoBehaviour
{
    public System.Action<Player> onCatch;
    public bool hasCollectedDirectAttach;

    public void Awake()
    {
        onCatch += inPlayer => hasCollectedDirectAttach = true;
    }
}

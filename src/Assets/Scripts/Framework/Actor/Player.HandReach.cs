/*
 * Finds hand holds by casting from a center toward where a hand reaches, and places the hand bones
 * on what it finds. A negative x in the original offset picks the left hand, and anything else
 * picks the right. The character core stands in when that bone is missing. The single-hand search
 * sets every out value to a default first, so a failed search hands back nulls and zeros. Two
 * overloads only reorder their out parameters. The two-hand search runs the single-hand search
 * once per hand and accepts the pair only when both hit within a height gap. With inTestOnly,
 * holds are reported without moving a hand or recording the last attach position.
 */
using UnityEngine;

// Where the hands reach from the body while falling, and the holds found within that reach, hand by hand or both at once.
public partial class Player
{
    // The hand (left for an offset to the left) placed where it reaches from its original offset with the body turned and
    // placed as given; nothing is held yet.
    public void GetHandTargetForRetargetingOnHandTransform(Vector3 inOriginal, float inYOffset, Quaternion inRotation, Vector3 inPosition,
        out Transform outHand, out Transform outReferenceHand, out Transform outTemporaryReferenceHand, out Vector3 outReferenceVariance,
        out EffectorAction.StickingHit outHit, out Transform outParent, out Transform outParentHand, out Vector3 outParentVariance)
    {
        // Zero or positive x picks the right hand.
        outHand = inOriginal.x < 0f ? leftHandBone : rightHandBone;
        // When the bone is missing, the core stands in and is not moved. Otherwise the offset is
        // turned, added to the position and raised. With identity rotation, position (0,1,0),
        // offset (-0.3,0,0.2) and inYOffset 0.1, the hand goes to (-0.3,1.1,0.2).
        if (outHand == null)
            outHand = characterCore;
        else
            outHand.position = inPosition + inRotation * inOriginal + Vector3.up * inYOffset;
        // Everything else is cleared, because this only places the hand and finds no hold.
        outReferenceHand = characterCore;
        outTemporaryReferenceHand = null;
        outReferenceVariance = outParentVariance = Vector3.zero;
        outHit = default(EffectorAction.StickingHit);
        outParent = outParentHand = null;
    }

    // Casts from the center toward where the hand reaches; the hold found is the hit, the object it is on, and the hand sent to it.
    public bool TryFindNearestEffector(Vector3 inOriginal, float inYOffset, Vector3 inCenter, float inCenterDistanceSqr, float inCastRadius, bool inCanClimbOnSelf, LayerMask inLayerMask,
        out Transform outHand, out Transform outReferenceHand, out Transform outTemporaryReferenceHand, out Transform outParent, out Transform outParentHand,
        out EffectorAction.StickingHit outHit, out Vector3 outReferenceVariance, out Vector3 outPoint, out float outDistance, out Vector3 outNormal, out Vector4 outVariance,
        float inReach, bool inGrounded, bool inDisable, float inYMinusOffset, float inBackwardDistance, bool inCheckBelow, bool inTestOnly)
    {
        // Every out value is set before any early return, so a failed or disabled search yields
        // nulls and zeros.
        outHand = outReferenceHand = outTemporaryReferenceHand = outParent = outParentHand = null;
        outHit = default(EffectorAction.StickingHit);
        outReferenceVariance = outPoint = outNormal = Vector3.zero;
        outDistance = 0f;
        outVariance = Vector4.zero;
        // A disabled search casts nothing and reports no hold.
        if (inDisable)
            return false;
        RaycastHit hit;
        // The height passed on is inYOffset lowered by inYMinusOffset, so 0.5 and 0.2 give 0.3.
        if (!CastTowardHandReach(inOriginal, inYOffset - inYMinusOffset, inCenter, inBackwardDistance, inCastRadius, inReach, inCanClimbOnSelf, inLayerMask, out hit))
            return false;
        outHit = new EffectorAction.StickingHit { hit = hit, point = hit.point, normal = hit.normal };
        // The parent is the hit's transform, which is the rigidbody's object when the collider has
        // one. The parent hand is the collider's own transform, so the two differ on a compound
        // body.
        outParent = hit.transform;
        outParentHand = hit.collider.transform;
        outPoint = hit.point;
        outNormal = hit.normal;
        outDistance = hit.distance;
        outReferenceHand = characterCore;
        // Uses the same hand rule as the placement method: negative x means left.
        outHand = inOriginal.x < 0f ? leftHandBone : rightHandBone;
        if (outHand == null)
            outHand = characterCore;
        else if (!inTestOnly)
            outHand.position = hit.point;
        // The last attach position is recorded on every real hit, even when the core stands in for
        // a missing hand bone.
        if (!inTestOnly)
            m_lastHandAttachPosition = hit.point;
        return true;
    }

    // The same cast, handing the hold back in the order the fall's side catch asks for it: the object held before the reference hand.
    public bool TryFindNearestEffector(Vector3 inOriginal, float inYOffset, Vector3 inCenter, float inCenterDistanceSqr, float inCastRadius, bool inCanClimbOnSelf, LayerMask inLayerMask,
        out Transform outHand, out Transform outParent, out Transform outParentHand, out EffectorAction.StickingHit outHit, out Transform outReferenceHand,
        out Transform outTemporaryReferenceHand, out Vector3 outReferenceVariance, out Vector3 outPoint, out float outDistance, out Vector3 outNormal, out Vector4 outVariance,
        float inReach, bool inGrounded, bool inDisable, float inYMinusOffset, float inBackwardDistance, bool inCheckBelow, bool inTestOnly)
    {
        // The outs are listed in the first search's order, so this calls that search and not
        // itself. Every value passes straight through.
        return TryFindNearestEffector(inOriginal, inYOffset, inCenter, inCenterDistanceSqr, inCastRadius, inCanClimbOnSelf, inLayerMask,
            out outHand, out outReferenceHand, out outTemporaryReferenceHand, out outParent, out outParentHand,
            out outHit, out outReferenceVariance, out outPoint, out outDistance, out outNormal, out outVariance,
            inReach, inGrounded, inDisable, inYMinusOffset, inBackwardDistance, inCheckBelow, inTestOnly);
    }

    // Both hands at once, handing each hold back in the order the fall's left catch asks for it: the point found before the
    // object held, and the temporary reference hand last.
    public bool TryFindNearestEffector(
        Vector3 inLeftOriginal, float inLeftYOffset, Vector3 inLeftCenter, float inLeftCenterDistanceSqr, float inLeftCastRadius,
        EffectorAction.TargetDetail inLeftOther, float inLeftOtherDistanceSqr, float inLeftOtherCastRadius, bool inLeftCanClimbOnSelf, LayerMask inLeftLayerMask,
        out Transform outLeftHand, out Transform outLeftReferenceHand, out Vector3 outLeftPoint, out Transform outLeftParent, out Transform outLeftParentHand,
        out EffectorAction.StickingHit outLeftHit, out Vector3 outLeftReferenceVariance, out Transform outLeftTemporaryReferenceHand, out float outLeftDistance, out Vector3 outLeftNormal, out Vector4 outLeftVariance,
        float inLeftReach,
        Transform inRightHand, Vector3 inRightOriginal, float inRightYOffset, Vector3 inRightCenter, float inRightCenterDistanceSqr, float inRightCastRadius,
        EffectorAction.TargetDetail inRightOther, float inRightOtherDistanceSqr, float inRightOtherCastRadius, bool inRightCanClimbOnSelf, LayerMask inRightLayerMask,
        out Transform outRightHand, out Transform outRightParent, out Transform outRightParentHand, out EffectorAction.StickingHit outRightHit, out Transform outRightReferenceHand,
        out Vector3 outRightPoint, out Vector3 outRightReferenceVariance, out Transform outRightTemporaryReferenceHand, out float outRightDistance, out Vector3 outRightNormal, out Vector4 outRightVariance,
        float inRightReach,
        float inMaximumYDistance, out float outYDistance, bool inCheckBelow, bool inTestOnly)
    {
        // The outs are arranged to match the two-hand search below, which does the work.
        return TryFindNearestEffector(inLeftOriginal, inLeftYOffset, inLeftCenter, inLeftCenterDistanceSqr, inLeftCastRadius,
            inLeftOther, inLeftOtherDistanceSqr, inLeftOtherCastRadius, inLeftCanClimbOnSelf, inLeftLayerMask,
            out outLeftHand, out outLeftReferenceHand, out outLeftTemporaryReferenceHand, out outLeftParent, out outLeftParentHand,
            out outLeftHit, out outLeftReferenceVariance, out outLeftPoint, out outLeftDistance, out outLeftNormal, out outLeftVariance,
            inLeftReach,
            inRightHand, inRightOriginal, inRightYOffset, inRightCenter, inRightCenterDistanceSqr, inRightCastRadius,
            inRightOther, inRightOtherDistanceSqr, inRightOtherCastRadius, inRightCanClimbOnSelf, inRightLayerMask,
            out outRightHand, out outRightParent, out outRightParentHand, out outRightHit, out outRightReferenceHand,
            out outRightTemporaryReferenceHand, out outRightReferenceVariance, out outRightPoint, out outRightDistance, out outRightNormal, out outRightVariance,
            inRightReach,
            inMaximumYDistance, out outYDistance, inCheckBelow, inTestOnly);
    }

    // Both hands at once: each finds its hold, and the two holds may be no further apart in height than the maximum.
    public bool TryFindNearestEffector(
        Vector3 inLeftOriginal, float inLeftYOffset, Vector3 inLeftCenter, float inLeftCenterDistanceSqr, float inLeftCastRadius,
        EffectorAction.TargetDetail inLeftOther, float inLeftOtherDistanceSqr, float inLeftOtherCastRadius, bool inLeftCanClimbOnSelf, LayerMask inLeftLayerMask,
        out Transform outLeftHand, out Transform outLeftReferenceHand, out Transform outLeftTemporaryReferenceHand, out Transform outLeftParent, out Transform outLeftParentHand,
        out EffectorAction.StickingHit outLeftHit, out Vector3 outLeftReferenceVariance, out Vector3 outLeftPoint, out float outLeftDistance, out Vector3 outLeftNormal, out Vector4 outLeftVariance,
        float inLeftReach,
        Transform inRightHand, Vector3 inRightOriginal, float inRightYOffset, Vector3 inRightCenter, float inRightCenterDistanceSqr, float inRightCastRadius,
        EffectorAction.TargetDetail inRightOther, float inRightOtherDistanceSqr, float inRightOtherCastRadius, bool inRightCanClimbOnSelf, LayerMask inRightLayerMask,
        out Transform outRightHand, out Transform outRightParent, out Transform outRightParentHand, out EffectorAction.StickingHit outRightHit, out Transform outRightReferenceHand,
        out Transform outRightTemporaryReferenceHand, out Vector3 outRightReferenceVariance, out Vector3 outRightPoint, out float outRightDistance, out Vector3 outRightNormal, out Vector4 outRightVariance,
        float inRightReach,
        float inMaximumYDistance, out float outYDistance, bool inCheckBelow, bool inTestOnly)
    {
        // Each hand is searched with grounded and disable false and with no downward or backward
        // offset. Both searches always run, so in a real search a hand that hits is moved even
        // when the pair is rejected.
        bool left = TryFindNearestEffector(inLeftOriginal, inLeftYOffset, inLeftCenter, inLeftCenterDistanceSqr, inLeftCastRadius, inLeftCanClimbOnSelf, inLeftLayerMask,
            out outLeftHand, out outLeftReferenceHand, out outLeftTemporaryReferenceHand, out outLeftParent, out outLeftParentHand,
            out outLeftHit, out outLeftReferenceVariance, out outLeftPoint, out outLeftDistance, out outLeftNormal, out outLeftVariance,
            inLeftReach, false, false, 0f, 0f, inCheckBelow, inTestOnly);
        bool right = TryFindNearestEffector(inRightOriginal, inRightYOffset, inRightCenter, inRightCenterDistanceSqr, inRightCastRadius, inRightCanClimbOnSelf, inRightLayerMask,
            out outRightHand, out outRightReferenceHand, out outRightTemporaryReferenceHand, out outRightParent, out outRightParentHand,
            out outRightHit, out outRightReferenceVariance, out outRightPoint, out outRightDistance, out outRightNormal, out outRightVariance,
            inRightReach, false, false, 0f, 0f, inCheckBelow, inTestOnly);
        // The gap is measured between the found points. A missed hand's point is zero, so its gap
        // is just the other hand's height. Holds at y 1.2 and 1.5 give 0.3, which a maximum of 0.4
        // accepts.
        outYDistance = Mathf.Abs(outLeftPoint.y - outRightPoint.y);
        // The pair holds only when both hands hit and the gap is within the maximum.
        return left && right && outYDistance <= inMaximumYDistance;
    }
}

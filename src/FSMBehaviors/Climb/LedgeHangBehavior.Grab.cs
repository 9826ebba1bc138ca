using UnityEngine;

// The ledge checks other states use: whether a hand finds a ledge top, where the body ends up on it, and going back to
// the climb. Other states open the ledge grab for a frame at a time (a tumble within its grab window).
public partial class LedgeHangBehavior
{
    // The default position of a hand that holds nothing on the ledge.
    [System.Serializable]
    public class HandKey
    {
        public Vector3 value;
    }

    public HandKey KeyIKEmptyLeftHandDefault_Float = new HandKey();
    public HandKey KeyIKEmptyRightHandDefault_Float = new HandKey();
    public int _grabLedgeFrame = -1;

    public void AbleToGrabLedge()
    {
        _grabLedgeFrame = Time.frameCount;
    }

    // A ledge top is found above the reach in front of the hand; the hand keeps the hit and the way it faces.
    public bool AbleToStartLedgeHang(Vector3 inBodyPosition, Vector3 inHandStart, Quaternion inBodyRotation, Vector3 inCapsuleExtend, EffectorAction.TargetDetail ioHand, bool inDebug)
    {
        Vector3 forward = inBodyRotation * Vector3.forward;
        Vector3 above = inHandStart + forward * Mathf.Max(inCapsuleExtend.z, m_LedgeCapsuleRadius) + Vector3.up * Mathf.Max(inCapsuleExtend.y, m_LedgeCapsuleRadius);
        float down = Mathf.Max(inCapsuleExtend.y, m_LedgeCapsuleRadius) * 2f;
        if (inDebug)
            Debug.DrawRay(above, Vector3.down * down, Color.yellow);
        if (!Physics.Raycast(above, Vector3.down, out RaycastHit hit, down, _player != null ? _player.m_ledgeMask.value : Physics.DefaultRaycastLayers))
            return false;
        if (ioHand != null)
        {
            ioHand.raycastHit = new EffectorAction.StickingHit { hit = hit, point = hit.point, normal = hit.normal };
            ioHand.direction = forward;
        }
        return true;
    }

    // The body stands on the ledge top past the hand by the capsule radius, facing the way it looked.
    public void FindEndTransform(float inRadius, Vector3 inBodyPosition, Vector3 inHandPosition, Quaternion inLookRotation, EffectorAction.StickingHit inHit,
        out Vector3 outPoint, out Quaternion outRotation, bool inDebug)
    {
        Vector3 forward = Vector3.ProjectOnPlane(inLookRotation * Vector3.forward, Vector3.up);
        if (forward.sqrMagnitude < 0.0001f)
            forward = Vector3.forward;
        outRotation = Quaternion.LookRotation(forward.normalized, Vector3.up);
        outPoint = new Vector3(inHandPosition.x, inHit.point.y, inHandPosition.z) + forward.normalized * inRadius;
        if (inDebug)
            Debug.DrawLine(inBodyPosition, outPoint, Color.green);
    }

    // Back to climbing the wall, facing it as the body did.
    public void SetToClimbState(Quaternion inBodyRotation)
    {
        _player.m_transform.rotation = inBodyRotation;
        _player.RequestState(EnumCharacterState.Climb);
    }
}

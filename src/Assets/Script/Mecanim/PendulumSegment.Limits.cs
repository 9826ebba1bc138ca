using UnityEngine;

// Keeps a segment's end between its distances from the root it hangs from, and turns the swing back within its limit.
public partial class PendulumSegment
{
    // Moves the segment to the position, kept at least the distance from its root; false when there is no segment.
    public bool ClampSegmentPosition(Vector3 inPosition, float inMinDistance)
    {
        if (segmentController == null)
            return false;
        Vector3 root = _controller != null ? _controller.position : inPosition;
        Vector3 offset = inPosition - root;
        float distance = Mathf.Clamp(offset.magnitude, inMinDistance, Mathf.Max(inMinDistance, maxDisToRoot));
        segmentController.transform.position = root + (offset.sqrMagnitude > 0f ? offset.normalized : Vector3.down) * distance;
        return true;
    }

    // Moves the segment by the velocity for this step, kept within the distances from the parent.
    public bool ClampSegmentPosition(Vector3 inVelocity, Vector3 inParentPosition, float inMinDistance)
    {
        if (segmentController == null)
            return false;
        _lastVelocity = inVelocity;
        Vector3 moved = segmentController.transform.position + inVelocity * Time.fixedDeltaTime - inParentPosition;
        float distance = Mathf.Clamp(moved.magnitude, inMinDistance, Mathf.Max(inMinDistance, maxDisToRoot));
        segmentController.transform.position = inParentPosition + (moved.sqrMagnitude > 0f ? moved.normalized : Vector3.down) * distance;
        _lastPosition = segmentController.transform.position - inParentPosition;
        return true;
    }

    // A goal that turned past the parent's up (beyond the dead zone) is put back on the curve's side.
    public void FixGoalVector(Vector3 inParentUp, ref Vector3 ioCurveVector, Vector3 inXVector, float inParallel, float inDeadZone, ref Vector3 ioGoalVector)
    {
        if (inParallel <= inDeadZone)
            return;
        if (Vector3.Dot(Vector3.Cross(ioCurveVector, ioGoalVector), inXVector) < 0f)
            ioGoalVector = Vector3.Reflect(ioGoalVector, inXVector);
        ioCurveVector = Vector3.ProjectOnPlane(ioCurveVector, inXVector).normalized;
    }

    // Turns the segment back around the parent to the limit angle from the curve direction.
    public void ReduceConstraint(Vector3 inParentPosition, Vector3 inAxis, Vector3 inCurveDirection, Vector3 inDirection, ref Vector3 ioAround, ref CharacterController ioSegment, float inLimitAngle)
    {
        float over = Vector3.Angle(inCurveDirection, inDirection) - inLimitAngle;
        if (over <= 0f || ioSegment == null)
            return;
        Vector3 axis = Vector3.Cross(inDirection, inCurveDirection);
        Quaternion back = Quaternion.AngleAxis(over, axis.sqrMagnitude > 0f ? axis.normalized : inAxis);
        ioAround = back * ioAround;
        ioSegment.transform.position = inParentPosition + back * (ioSegment.transform.position - inParentPosition);
        _pendulumDegree = inLimitAngle;
    }

    // The hold straight down from the segment, found by a cast to the climbable surfaces below it.
    public AttachPoint SynchronizedDown()
    {
        if (_relativePoint != null)
            return _relativePoint;
        AttachPoint point = new AttachPoint();
        point._target = segmentController != null ? segmentController.transform : null;
        if (segmentController != null && Physics.Raycast(segmentController.transform.position, Vector3.down, out RaycastHit hit, Mathf.Max(maxDisToRoot, 1f), AttachPoint.attachLimit))
        {
            point._result = hit;
            point.isHit = true;
        }
        return point;
    }
}

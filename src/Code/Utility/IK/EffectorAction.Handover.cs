using RootMotion.FinalIK;
using UnityEngine;

// A move set up on the spot (the pendulum handing the feet over to the climb): the pose is the curves' value at the
// animation state's time, between the start and the goal.
public partial class EffectorAction
{
    public EffectorCurve _secondCurve;
    public Vector3 _goalUp;
    public Transform target;
    public Vector3 targetStartPosition;

    public EffectorAction() { }

    public EffectorAction(EffectorCurve inFirstCurve, EffectorCurve inSecondCurve, Vector3 inGoalUp)
    {
        _toNextTarget = inFirstCurve;
        _secondCurve = inSecondCurve;
        _goalUp = inGoalUp;
    }

    // The curve's share of the move at the time, 0 to 1; all of it with no curve.
    static float CurveAt(EffectorCurve inCurve, float inTime)
    {
        return inCurve != null && inCurve.m_ShiftTarget != null && inCurve.m_ShiftTarget.length > 0 ? Mathf.Clamp01(inCurve.m_ShiftTarget.Evaluate(inTime)) : 1f;
    }

    // Both feet follow the body from where it is to where it goes, the first foot by the first curve, the second by the second.
    public bool Register(IKSolverFullBodyBiped inSolver, Transform inFirstFoot, Transform inSecondFoot, Vector3 inBodyPosition, Vector3 inNewBodyPosition,
        Quaternion inPlaneRotation, Quaternion inGoalRotation, float inAnimStateTime)
    {
        if (inSolver == null || inFirstFoot == null || inSecondFoot == null)
            return false;
        Vector3 move = inNewBodyPosition - inBodyPosition;
        float first = CurveAt(_toNextTarget, inAnimStateTime), second = CurveAt(_secondCurve, inAnimStateTime);
        Place(inSolver.leftFootEffector, inFirstFoot.position, move, first, Quaternion.Slerp(inPlaneRotation, inGoalRotation, first));
        Place(inSolver.rightFootEffector, inSecondFoot.position, move, second, Quaternion.Slerp(inPlaneRotation, inGoalRotation, second));
        target = inFirstFoot;
        targetStartPosition = inFirstFoot.position;
        return true;
    }

    static void Place(IKEffector inEffector, Vector3 inFrom, Vector3 inMove, float inShare, Quaternion inRotation)
    {
        inEffector.position = inFrom + inMove * inShare;
        inEffector.rotation = inRotation;
        inEffector.positionWeight = inShare;
        inEffector.rotationWeight = inShare;
    }

    // The transform is put where the curve has it between the start and goal poses.
    public bool Register(EffectorCurve inCurve, Transform inTarget, Vector3 inStart, Vector3 inGoal, Quaternion inStartRotation, Quaternion inGoalRotation, float inAnimStateTime)
    {
        if (inTarget == null)
            return false;
        float share = CurveAt(inCurve, inAnimStateTime);
        target = inTarget;
        targetStartPosition = inStart;
        inTarget.SetPositionAndRotation(Vector3.Lerp(inStart, inGoal, share), Quaternion.Slerp(inStartRotation, inGoalRotation, share));
        return true;
    }
}

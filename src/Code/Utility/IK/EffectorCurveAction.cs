using UnityEngine;

// The effector curves of one limb (the child named by its IKHandler ID); the character's EffectorCurves fill in the rest.
public class EffectorCurveAction : MonoBehaviour
{
    public EffectorCurve[] m_Curves = new EffectorCurve[0];

    public EffectorCurve FindCurveByID(string inID)
    {
        foreach (EffectorCurve curve in m_Curves)
        {
            if (curve != null && curve.m_StringID == inID)
                return curve;
        }
        EffectorCurves shared = GetComponentInParent<EffectorCurves>();
        return shared != null && shared.m_AllCurves != null ? shared.FindCurve(inID) : null;
    }
}

// The names of the limbs' IK children.
public static class IKHandler
{
    public const string sLeftHandID = "LeftHand";
    public const string sRightHandID = "RightHand";
}

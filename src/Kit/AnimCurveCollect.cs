using UnityEngine;

namespace Kit
{
    // The value of a named curve at the animator's current state time: the character's EffectorCurves curve of that ID
    // over the state's normalized time, else the animator float that an animation curve of that name writes.
    public class AnimCurveCollect : MonoBehaviour
    {
        public Animator _animator;
        public string _curveID;
        public int _curveHash;
        public EffectorCurve _curve;

        public float tagValue
        {
            get
            {
                if (_animator == null || string.IsNullOrEmpty(_curveID))
                    return 0f;
                if (_curve != null && _curve.m_ShiftTarget != null)
                    return _curve.m_ShiftTarget.Evaluate(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                return _animator.GetFloat(_curveHash);
            }
        }

        public void Setup(Animator inAnimator, string inCurveID)
        {
            _animator = inAnimator;
            _curveID = inCurveID;
            _curveHash = Animator.StringToHash(inCurveID ?? "");
            EffectorCurves curves = inAnimator != null ? inAnimator.GetComponentInParent<EffectorCurves>() : null;
            _curve = curves != null ? curves.FindCurve(inCurveID) : null;
        }
    }

    public static class AnimatorParameters
    {
        public static readonly int standToGrabbedTransitionSpeed = Animator.StringToHash("StandToGrabbedTransitionSpeed");
    }

    public static class KitExtensions
    {
        public static Vector3 OnlyXZ(this Vector3 v) { return new Vector3(v.x, 0f, v.z); }
    }
}

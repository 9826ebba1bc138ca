// Stand-in for UnityEngine: AnimatorStateInfo, AnimatorTransitionInfo, AnimatorControllerParameter and the animator enums.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        int _full, _short, _tag; float _time, _length, _speed; bool _loop;
        internal AnimatorStateInfo(int full, int shortHash, int tag, float time, float length, float speed, bool loop)
        { _full = full; _short = shortHash; _tag = tag; _time = time; _length = length; _speed = speed; _loop = loop; }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == _full || h == _short; }
        public bool IsTag(string tag) => Animator.StringToHash(tag) == _tag;
        public int fullPathHash => _full;
        public int shortNameHash => _short;
        public int nameHash => _full;
        public int tagHash => _tag;
        public float normalizedTime => _time;
        public float length => _length;
        public float speed => _speed;
        /// <summary>
        /// Always 1 in this stub, whereas Unity reports the state's actual speed multiplier, which
        /// may come from a parameter.
        /// </summary>
        public float speedMultiplier => 1f;
        public bool loop => _loop;
    }

    public struct AnimatorTransitionInfo
    {
        internal float _duration, _time; internal bool _any; internal int _name, _full;
        public int fullPathHash => _full;
        public int nameHash => _name;
        public float duration => _duration;
        public float normalizedTime => _time;
        public float normalizedTransitionTime => _time;   // the game reads this name too
        public bool anyState => _any;
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name = "";
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
        public int nameHash => Animator.StringToHash(name);
    }

    // Stand-in only: how a code-built transition compares its parameter (Unity keeps this in the editor's AnimatorCondition).
    public enum AnimatorConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6, NotEqual = 7 }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
    public enum AvatarIKHint { LeftKnee, RightKnee, LeftElbow, RightElbow }
    public enum AvatarTarget { Root, Body, LeftFoot, RightFoot, LeftHand, RightHand }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public enum HumanBodyBones
    {
        Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
        LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
        LeftToes, RightToes, LeftEye, RightEye, Jaw,
        LeftThumbProximal, LeftThumbIntermediate, LeftThumbDistal, LeftIndexProximal, LeftIndexIntermediate, LeftIndexDistal,
        LeftMiddleProximal, LeftMiddleIntermediate, LeftMiddleDistal, LeftRingProximal, LeftRingIntermediate, LeftRingDistal,
        LeftLittleProximal, LeftLittleIntermediate, LeftLittleDistal,
        RightThumbProximal, RightThumbIntermediate, RightThumbDistal, RightIndexProximal, RightIndexIntermediate, RightIndexDistal,
        RightMiddleProximal, RightMiddleIntermediate, RightMiddleDistal, RightRingProximal, RightRingIntermediate, RightRingDistal,
        RightLittleProximal, RightLittleIntermediate, RightLittleDistal,
        UpperChest, LastBone
    }
}

namespace UnityEngine.Animations
{
    // Present so that `using UnityEngine.Animations;` resolves; the game uses nothing else from here.
    public struct AnimatorControllerPlayable { }
}

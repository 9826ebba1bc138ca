using UnityEngine;

namespace TalneRex.Animations
{
    // An animator float parameter with the damp time used when it is set.
    [System.Serializable]
    public class AnimatorAdvanceFloat
    {
        public string name;
        [Tooltip("Time to reach a new value when set with damping")]
        public float dampTime;

        public override string ToString() { return name; }
    }
}

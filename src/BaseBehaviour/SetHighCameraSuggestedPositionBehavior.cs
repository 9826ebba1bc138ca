/*
 * Clears the Called flag of every configured entry when the state is entered and again when it is
 * exited.
 */
using System;
using UnityEngine;

public class SetHighCameraSuggestedPositionBehavior : BaseBehavior
{
    /// <summary>
    /// Per-entry value and timing, with _called as the flag that the enter and exit callbacks
    /// reset.
    /// </summary>
    [Serializable]
    public class BoolParameter
    {
        [Tooltip("What to set the bool to")]
        public bool value = false;
        [Range(0, 1)]
        [Tooltip("When we want to call this. The time is in %. 0.5 means will call when the animation is half way")]
        public float normalizedTime = 0;
        public bool _called = false;
        public bool Called
        {
            get { return _called; }
            set { _called = value; }
        }
    }

    public BoolParameter[] bools;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // bools must be assigned: a null array throws here, while an empty one makes both resets
        // do nothing.
        for (int i = 0; i < bools.Length; i++)
            bools[i].Called = false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        for (int i = 0; i < bools.Length; i++)
            bools[i].Called = false;
    }
}

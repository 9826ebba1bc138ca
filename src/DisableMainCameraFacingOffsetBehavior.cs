/*
 * Switches MainCameraFacingOffset on or off at chosen points of an animation state. Each
 * BoolParameter fires once per state entry, when the state's normalized time reaches its
 * threshold. It passes the inverse of its value, so value true disables the offset. Entry clears
 * every Called flag and update fires the entries that are due. Exit also fires any entry still
 * uncalled, so its setting is applied even when the state ends before the threshold.
 */
using System;
using UnityEngine;
using AwesomeTechnologies.Billboards;
using System.Runtime.CompilerServices;

public class DisableMainCameraFacingOffsetBehavior : BaseBehavior
{
    public BoolParameter[] bools;

    [Serializable]
    public class BoolParameter
    {
        [Tooltip("What to set the bool to")]
        public bool value;
        [Range(0, 1)]
        [Tooltip("When we want to call this. The time is in %. 0.5 means will call when the animation is half way")]
        public float normalizedTime;

        public bool _called;
        public bool Called
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        // Resetting Called on each entry lets every parameter fire again on each pass through the
        // state.
        for (int i = 0; i < bools.Length; ++i)
        {
            BoolParameter bp = bools[i];
            bp.Called = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        for (int i = 0; i < bools.Length; ++i)
        {
            BoolParameter bp = bools[i];

            // Normalized time is not wrapped here, so on a looping state an entry fires only on
            // the first pass that reaches its threshold.
            if (bp.Called == false && stateInfo.normalizedTime >= bp.normalizedTime)
			{
                bp.Called = true;
                MainCameraFacingOffset.Instance.SeIsEnabled(!bp.value);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        for (int i = 0; i < bools.Length; ++i)
        {
            BoolParameter bp = bools[i];
            // An entry whose threshold was never reached still applies its setting on exit, for
            // example a 0.8 entry when the state leaves at 0.5.
            if (bp.Called == false)
            {
                MainCameraFacingOffset.Instance.SeIsEnabled(!bp.value);
            }
        }
    }
}

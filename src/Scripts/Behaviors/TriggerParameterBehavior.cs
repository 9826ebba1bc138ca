using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Animations;

public class TriggerParameterBehavior : BaseBehavior
{
    [System.Serializable]
    public class TriggerParameter
    {
        [Tooltip("The name of the parameter")]
        public string valueName;

        [Range(0, 1)]
        [Tooltip("When we want to call this.")]
        public float normalizedTime;

        [Tooltip("If true this trigger will execute on exit of the state")]
        public bool executeOnExit;

        public bool _isDone;

        public bool IsDone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => default;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
    }

    public TriggerParameter[] triggers;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}

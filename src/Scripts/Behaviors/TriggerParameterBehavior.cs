/*
 * Sets animator triggers by name, either at a point in a state or when the state exits. Timed
 * entries fire once, on the first update whose normalized time reaches their normalizedTime.
 * On-exit entries fire in OnStateExit on every exit. OnStateEnter clears the done flags so timed
 * entries can fire again on the next visit.
 */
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

        /// <summary>
        /// Only timed entries read this; the exit loop ignores it.
        /// </summary>
        public bool _isDone;

        public bool IsDone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _isDone;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isDone = value;
            }
        }
    }

    public TriggerParameter[] triggers;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach (TriggerParameter t in triggers)
            t.IsDone = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float time = GetNormalizedTime(animator, stateInfo, layerIndex);
        foreach (TriggerParameter t in triggers)
        {
            // Example: normalizedTime 0.3 with updates at 0.28 and 0.31 fires at 0.31; a state
            // that exits before 0.3 never fires that entry.
            if (t.executeOnExit || t.IsDone || time < t.normalizedTime)
                continue;
            t.IsDone = true;
            animator.SetTrigger(t.valueName);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach (TriggerParameter t in triggers)
        {
            if (t.executeOnExit)
                animator.SetTrigger(t.valueName);
        }
    }
}

/*
 * Each animator update, this takes position control away from the NavMesh agent and feeds the
 * agent's velocity to the movement controller. It then fires effectors for every entry whose time
 * window is open and resets that entry's animator trigger once the window has passed.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

public class CancelTriggerParameterBehavior : BaseBehavior
{
    [System.Serializable]
    public class TriggerParameter
    {
        [Tooltip("The name of the parameter")]
        public string valueName;
        [Tooltip("When we want to start calling this.")]
        [Range(0, 1)]
        public float normalizedTime;
        [Tooltip("When we want to Stop calling this.")]
        [Range(0, 1)]
        public float normalizedTimeEnd;
    }

    public TriggerParameter[] triggers;
        
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
	    _character.NavMeshAgent.updatePosition = false;
	    _character.MovementController.ApplyVelocity(_character.NavMeshAgent.velocity);

		base.OnStateUpdate(animator, stateInfo, layerIndex);

        foreach (TriggerParameter t in triggers)
        {    
            // The window is half-open. With a start of 0.2 and an end of 0.5, effectors fire from
            // 0.2 up to 0.49, and at 0.5 the trigger is reset. On looping states normalizedTime
            // keeps growing past 1, so the window does not reopen.
            if (t.normalizedTime <= stateInfo.normalizedTime && stateInfo.normalizedTime < t.normalizedTimeEnd)
            {
                _effectors.TriggerAnimationEffectors(t.valueName);
            }

			if (!string.IsNullOrEmpty(t.valueName) && t.normalizedTimeEnd <= stateInfo.normalizedTime)
            {
				Debug.Log(t.valueName);
                _character._animator.ResetTrigger(t.valueName);
            }
        }
    }
}

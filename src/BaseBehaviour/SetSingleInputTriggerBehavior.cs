/*
 * Sets at most one animator trigger per state visit: the first group, in array order, whose
 * normalizedTime has been reached. _used is cleared on enter, set when a group fires, and stops
 * further updates; on exit, if a trigger was set, every group's trigger is reset so none is left
 * pending.
 */
using UnityEngine;

public class SetSingleInputTriggerBehavior : BaseBehavior {

	[System.Serializable]
	public class TriggerGroup
	{
		[Tooltip("Which bool we want to set true or false")]
		public string triggerName;
		[Range(0,1)]
		[Tooltip("When we want to call this. The time is in %. 0.5 means will call when the animation is half way")]
		public float normalizedTime;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Reset(Animator inAnimator)
		{
			inAnimator.ResetTrigger (triggerName);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool Execute(Animator inAnimator, float inCurrentTime)
		{
			// Returns true only when it sets the trigger, which tells the caller to stop scanning.
			if (normalizedTime <= inCurrentTime)
			{
                inAnimator.SetTrigger (triggerName);
				return true;
            }
			return false;
		}
	}

	
	public TriggerGroup[] groups;

	public bool _used = false;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		_used = false;
	}
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		if (_used)
			return;

		// Raw time, not wrapped: after the first loop it exceeds 1, so every group qualifies and
		// the first one in the array fires.
		float t = stateInfo.normalizedTime;

		//if we are in transition, then we are entering this state from another behavior, and therefore act like we are full state normalized time
		if (animator.IsInTransition(layerIndex))
			t = 1;

		// Order decides the winner: with groups at 0.8 then 0.3 and time 0.9, the 0.8 group fires
		// and the 0.3 group never does.
		for (int i = 0; i < groups.Length; i++)
		{
			if ( groups[i].Execute(animator, t) )
			{
				_used = true;
				break;
			}
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		// If no trigger fired during the visit, nothing is reset.
		if (_used)
		{
			for (int i = 0; i < groups.Length; i++)
				groups[i].Reset(animator);
		}
	}
}

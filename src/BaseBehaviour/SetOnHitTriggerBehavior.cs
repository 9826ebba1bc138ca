/*
 * Enables the character's on-hit trigger check on each update whose normalized time is inside
 * onHitRange, and disables it on state exit. Outside the range nothing is called, so a check
 * switched on earlier stays on past rangeEnd until the state exits.
 */
using UnityEngine;
using TalneRex.Utility;

public class SetOnHitTriggerBehavior : BaseBehavior {

	[TooltipAttribute("The start and end time to allow the OnHitTrigger to work.")]
	[MinMaxRange (0, 1)]
	public MinMaxRange onHitRange;


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		if (layerIndex < 0)
			return;
	}
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		float normalizedTime = GetNormalizedTime(animator, stateInfo, layerIndex);
		
		if (normalizedTime >= onHitRange.rangeStart && normalizedTime <= onHitRange.rangeEnd)
		{
			GetCharacter(animator).SetOnHitTriggerCheck(true);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		GetCharacter(animator).SetOnHitTriggerCheck(false);
	}
}

/*
 * Sets the weight of the given layer when the owning state machine is entered; nothing restores it
 * on exit, so the weight stays until something else changes it.
 */
using UnityEngine;

public class SetLayerWeightSMBehavior : BaseBehavior {

	[Tooltip("The Layer you wish to change the weight of.")]
	public int layer = 0;
	[Tooltip("The weight of the layer while in this state.")]
	public float weight = 1;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash) {
		
		animator.SetLayerWeight(layer, weight);
	}
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateMachineExit(Animator animator, int stateMachinePathHash) {
		
	}
}

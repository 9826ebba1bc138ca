/*
 * On each state entry, picks a random integer and writes it to the animator int parameter
 * valueName. Random.Range with ints excludes the max, so minValue 0 and maxValue 3 gives 0, 1 or
 * 2.
 */
using UnityEngine;

public class SetRandomIntBehavior : BaseBehavior {

	[Tooltip("The name of the parameter")]
	public string valueName = "";

	public int minValue = 0;
	[Tooltip("Unity uses this value as exclusive so set it 1 higher than the max value.")]
	public int maxValue = 0;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		animator.SetInteger(valueName, Random.Range(minValue, maxValue));
	}

}

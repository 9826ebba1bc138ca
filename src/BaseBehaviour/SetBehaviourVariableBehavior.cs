/*
 * Sets one named behaviour-variable bool on the character once per state visit, as soon as the
 * state's normalized time reaches bvBoolTime. _bvBoolSet is cleared on enter, flipped by the first
 * update past the threshold, and checked on exit so that, with runSetCheckOnExit on, a state left
 * before the threshold still applies the value.
 */
using UnityEngine;
using System;

public class SetBehaviourVariableBehavior : BaseBehavior {

	public string bvBoolName = "";
	public bool bvBoolValue = false;
	[Range(0.0f, 1.0f)]
	public float bvBoolTime = 0.0f;
	public bool _bvBoolSet = false;

	[Tooltip("If the bool wasn't set because of an early exit, then set it on exit.")]
	public bool runSetCheckOnExit = false;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		_bvBoolSet = false;
	}
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		var nTime = GetNormalizedTime(animator, stateInfo, layerIndex);

		// A null inCharacter skips the set without marking it done, so it can still fire on a
		// later frame or on exit.
		if (inCharacter!= null && !_bvBoolSet && nTime >= bvBoolTime)
		{
			_bvBoolSet = true;

			inCharacter.SetBehaviourVariableBool(bvBoolName, bvBoolValue);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		if (runSetCheckOnExit && inCharacter != null && !_bvBoolSet)
		{
			_bvBoolSet = true;

			inCharacter.SetBehaviourVariableBool(bvBoolName, bvBoolValue);
		}
	}
}

/*
 * Sets a list of behaviour-variable bools on the character, each once per state visit when the
 * normalized time reaches its own threshold. Every entry's Called flag is cleared on both enter
 * and exit, so each visit starts from a clean list; entries not reached before exit are simply not
 * set.
 */
using UnityEngine;
using System;
using NodeCanvas.Framework;
using TalneRex;

public class SetBoolParameterBehavior : BaseBehavior {

	/// <summary>
	/// Per-entry settings plus the runtime flag that stops an entry firing twice in one visit.
	/// </summary>
	[Serializable]
	public class BoolParameter
	{
		[Tooltip("The name of the parameter")]
		public string valueName = "";
		[Tooltip("What to set the bool to")]
		public bool value = false;
		[Range(0.0f, 1.0f)]
		[Tooltip("When we want to call this. The time is in %. 0.5 means will call when the animation is half way")]
		public float normalizedTime = 0.0f;
		public bool _called = false;
		public bool Called { get { return _called; } set { _called = value; } }
	}

	public BoolParameter[] bools;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		for ( int i = 0; i < bools.Length; i++)
			bools[i].Called = false;
	}
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		float normalizedTime = GetNormalizedTime(animator, stateInfo, layerIndex);

		for ( int i = 0; i < bools.Length; i++)
		{
			// Entries are checked independently, so several can fire in one frame: thresholds 0.2
			// and 0.3 both fire if the first update already reports 0.35.
			if (!bools[i].Called && normalizedTime >= bools[i].normalizedTime)
			{
				bools[i].Called = true;
				inCharacter.SetBehaviourVariableBool(bools[i].valueName, bools[i].value);
			}
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		for ( int i = 0; i < bools.Length; i++)
		{
			bools[i].Called = false;
		}
	}
}

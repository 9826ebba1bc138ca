/*
 * Sets the character's knocked-down flag to value once the state's time reaches eventTime,
 * optionally re-applying it on every later frame. _done is cleared on enter and set by the first
 * update past eventTime; keepSettingValue bypasses it so SetKnockedDown runs each frame after the
 * threshold. On exit, setOnExitIfTargetNotEqualValue forces the value if KnockedDown still
 * differs, covering a state left early.
 */
using UnityEngine;

public class SetKnockedDownBehavior : BaseBehavior {

	[Range(0,1)]
	public float eventTime = 0;
	[Tooltip("Sets the bool value of knocked down on the character, this is useful to set knocked down to false when an animaiton finishes.")]
	public bool value = false;
	public bool keepSettingValue = false;
	public bool setOnExitIfTargetNotEqualValue = false;

	public bool _done = false;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		// With a negative layer index, _done keeps its state from the previous visit.
		if (layerIndex < 0)
			return;

		_done = false;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		// Wrapping restarts the check on each loop of a looping clip: 1.4 becomes 0.4.
		float t = stateInfo.normalizedTime % 1.0f;
		
		//Are we in transition, then use normalized value
		if (animator.IsInTransition(layerIndex))
			t = stateInfo.normalizedTime - animator.GetAnimatorTransitionInfo(layerIndex).duration;

		if (!_done || keepSettingValue)
		{
			if (t >= eventTime)
			{
				_done = true;
				inCharacter.SetKnockedDown(value);
			}
		}

		
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		if (setOnExitIfTargetNotEqualValue && inCharacter.KnockedDown != value)
		{
			 inCharacter.SetKnockedDown(value);
		}
	}
}

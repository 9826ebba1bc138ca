/*
 * Writes a stored angle into the animator float PlayerToPendulumAngle on every update whose
 * normalized time lies within pendulumAngleChangeRange. Init seeds _playerToPendulumAngle from the
 * character's behaviour variable of the same name, and OnStateEnter replaces it with the
 * serialized playerToPendulumAngle, so the inspector value is what the state writes.
 */
using TalneRex.Utility;

public class SetPlayerToPendulumAngleBehavior : BaseBehavior {

    [MinMaxRange (0, 1)]
	public MinMaxRange pendulumAngleChangeRange;
	public float playerToPendulumAngle;

	public float _playerToPendulumAngle;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void Init (Character inCharacter)
	{
		_playerToPendulumAngle = inCharacter.GetBehaviourVariableFloat ("PlayerToPendulumAngle");
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateEnter(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex) {

		// With a negative layer index, the value from Init or the previous visit is kept.
		if (layerIndex < 0)
			return;

		_playerToPendulumAngle = playerToPendulumAngle;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateUpdate(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex) {

		var normalizedTime = GetNormalizedTime (animator, stateInfo, layerIndex);

		// Both range ends are inclusive; outside the range the animator float keeps whatever it
		// last held.
		if (normalizedTime >= pendulumAngleChangeRange.rangeStart && normalizedTime <= pendulumAngleChangeRange.rangeEnd)
		{
			animator.SetFloat ("PlayerToPendulumAngle", _playerToPendulumAngle);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateExit(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex) {

	}
}

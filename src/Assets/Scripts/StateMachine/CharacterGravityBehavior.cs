/*
 * While the state runs, moves the character by its NavMeshAgent's velocity through
 * MovementController with gravity clamping on, then copies the resulting velocity back to the
 * agent.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class CharacterGravityBehavior : BaseBehavior
{
    public NavMeshAgentController _navMeshAgentController;

    // Use this for initialization
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);

        _navMeshAgentController = _character.NavMeshAgentController;
    }

    // OnStateMove is called right after Animator.OnAnimatorMove()
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		_character.MovementController._clampGravity = true;

		// With updatePosition off the agent stops moving the transform, leaving MovementController
		// as the only mover.
		_character.NavMeshAgent.updatePosition = false;
        _character.MovementController.ApplyVelocity(_character.NavMeshAgent.velocity);
        _character.NavMeshAgent.velocity = _character.MovementController.velocity;
    }
}

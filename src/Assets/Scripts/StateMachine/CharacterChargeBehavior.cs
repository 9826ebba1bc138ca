/*
 * While the state runs, moves the character by its NavMeshAgent's velocity through
 * MovementController, optionally taking the vertical part from MovementController's base velocity
 * instead.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class CharacterChargeBehavior : BaseBehavior
{
    public AnimationCurve charge;
    public bool applyGravity;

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

		// The agent no longer moves the transform itself; MovementController applies the velocity
		// and the result is written back so the agent's velocity matches the actual movement.
		_character.NavMeshAgent.updatePosition = false;
        Vector3 velocity = _character.NavMeshAgent.velocity;

        if(applyGravity)
            velocity.y = _character.MovementController._baseVelocity.y;

        _character.MovementController.ApplyVelocity(velocity);
        _character.NavMeshAgent.velocity = _character.MovementController.velocity;
    }
}

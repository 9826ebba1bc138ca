/*
 * Animates the vertical centre of the character's CharacterController along the yCenter curve
 * while the state plays, and can restore the centre saved in Init when the state exits. With
 * _extraCapsule set, Init saves that capsule's centre instead, and neither move nor exit changes
 * anything.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class CharacterControllerOffsetBehavior : BaseBehavior
{
    public AnimationCurve yCenter;
    public bool setDefaultCenterOnExit;

    public CharacterController _characterController;
    public CapsuleCollider _extraCapsule;

    public Vector3 _defaultCenter;

    // Use this for initialization
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);

        _characterController = _character.GetComponentInChildren<CharacterController>();

        if (!_extraCapsule)
        {
            _defaultCenter = _characterController.center;
        }
        else
        {
            _defaultCenter = _extraCapsule.center;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
    }
    
    // OnStateMove is called right after Animator.OnAnimatorMove()
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Nothing changes while the layer is in a transition.
        if (animator.IsInTransition(layerIndex))
            return;
                
        if (!_extraCapsule)
        {
            // Only y is replaced, from the raw normalizedTime: if yCenter gives 0.9 at time 0.5,
            // the centre becomes (x, 0.9, z); past 1 on a looping state the curve's own wrap mode
            // decides the value.
            _characterController.center = new Vector3(_characterController.center.x, 
                yCenter.Evaluate(stateInfo.normalizedTime), _characterController.center.z);
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.IsInTransition(layerIndex))
            return;

        if (setDefaultCenterOnExit && !_extraCapsule)
            _characterController.center = _defaultCenter;
    }
}

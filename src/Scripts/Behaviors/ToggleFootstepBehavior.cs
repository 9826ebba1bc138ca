using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Animations;

public class ToggleFootstepBehavior : BaseBehavior
{
    public string footstepName;

    [Tooltip("Set this to just after the stomp fx are spawned.")]
    [Range(0, 1)]
    public float enableNormalizedTime;

    public Boss _boss;
    public bool _enabled;
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Init(Character inCharacter)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}

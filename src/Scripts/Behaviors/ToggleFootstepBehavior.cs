/*
 * Turns a named footstep on a boss off when an animator state starts and back on partway through.
 * Init casts the character to Boss, so these callbacks need a Boss character. _enabled keeps the
 * re-enable call to once per visit.
 */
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
        base.Init(inCharacter);
        _boss = inCharacter as Boss;
    }

    // The named footstep is off through the stomp and back on once the state reaches enableNormalizedTime.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _enabled = false;
        _boss.ToggleFootstep(footstepName, false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!_enabled && GetNormalizedTime(animator, stateInfo, layerIndex) >= enableNormalizedTime)
        {
            _enabled = true;
            _boss.ToggleFootstep(footstepName, true);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Covers a state that is left before enableNormalizedTime is reached, so the footstep is
        // switched back on at exit.
        if (!_enabled)
        {
            _enabled = true;
            _boss.ToggleFootstep(footstepName, true);
        }
    }
}

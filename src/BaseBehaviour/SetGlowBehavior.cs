/*
 * Drives the character's AnimationStateGlow on or off on every update, depending on whether the
 * state's time lies inside glowRange. Init caches the component from the character, and
 * OnStateUpdate calls ForceGlowOn or ForceGlowOff each frame, so the glow follows the range rather
 * than being set once.
 */
using UnityEngine;
using NodeCanvas.Framework;
using TalneRex.Utility;

public class SetGlowBehavior : BaseBehavior {

	[TooltipAttribute("The start and end time to make the boss glow happen. The time is in %. 0.5 means will call when the animation is half way")]
	[MinMaxRange (0, 1)]
	[UnityEngine.Serialization.FormerlySerializedAsAttribute("eyeGlowRange")]
	public MinMaxRange glowRange;

	[TooltipAttribute("If false auto turn off time will turn off the glow then fade out based on fade out speed, if true the glow will be set to false and just use fade out speed.")]
	public bool setToOffWhenDone = false;

	public AnimationStateGlow _animationStateGlow;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void Init (Character inCharacter)
	{
		// Cached once; OnStateUpdate uses it without a null check, so the character needs an
		// AnimationStateGlow component.
		_animationStateGlow = inCharacter.GetComponent<AnimationStateGlow> ();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		if (layerIndex < 0)
			return;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		// Wrapping makes a looping clip restart the range each cycle: normalized time 2.3 is
		// treated as 0.3.
		float t = stateInfo.normalizedTime % 1.0f;
		if ( animator.IsInTransition(layerIndex) )
		{
			// The transition duration is subtracted from the raw time and re-wrapped below; a C#
			// remainder keeps the sign, so 0.1 - 0.25 = -0.15 falls below any start of 0 or more
			// and turns the glow off.
			t = stateInfo.normalizedTime - animator.GetAnimatorTransitionInfo(layerIndex).duration;
		}

		if (t % 1 >= glowRange.rangeStart && t % 1 <= glowRange.rangeEnd)
		{
			_animationStateGlow.ForceGlowOn ();
		}
		else
		{
			_animationStateGlow.ForceGlowOff ();
		}
	}
}

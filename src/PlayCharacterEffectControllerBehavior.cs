/*
 * Plays a named effect controller on the character once per state entry, when normalized time
 * reaches a threshold. Exit can play it if the threshold was never reached, and can stop it. Both
 * actions go through the character by effectControllerName.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class PlayCharacterEffectControllerBehavior : BaseBehavior
{
	public string effectControllerName;
	[Range(0, 1)]
	public float playEffectControllerNormalizedTime;
	public bool playOnEarlyExit;
	public bool stopOnExit;

	/// <summary>
	/// Reset on each entry, so the effect plays at most once per pass through the state from
	/// update.
	/// </summary>
	public bool _played;

	[MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);

		_played = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateUpdate(animator, stateInfo, layerIndex);

		// normalizedTime is not wrapped, so on a looping state the effect plays only on the first
		// pass.
		if (stateInfo.normalizedTime >= playEffectControllerNormalizedTime)
		{
			if(_played == false)
			{
				PlayEffectController();
				_played = true;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlayEffectController()
	{
		character.PlayEffectController(effectControllerName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
    public void StopEffectController()
	{
		character.StopEffectController(effectControllerName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateExit(animator, stateInfo, layerIndex);

		// An exit before the threshold, for example at 0.3 with a threshold of 0.6, still plays
		// the effect.
		if (playOnEarlyExit)
		{
			if(_played == false)
			{
				PlayEffectController();
			}
		}

		// This runs after the early-exit play, so when both options are set an effect started at
		// exit is stopped at once.
		if (stopOnExit)
		{
			StopEffectController();
		}
	}
}

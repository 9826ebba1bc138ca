/*
 * Fades the current weapon's trail at normalized-time thresholds of an animation state. Init shows
 * the trail immediately. Entry can optionally start a fade-out and then clears the per-entry
 * flags. Update fires an instant fade-in at fadeInTime and an instant fade-out at fadeOutTime,
 * each at most once per entry. Every call is skipped while the character has no current weapon
 * item.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class FadeWeaponTrailBehavior : BaseBehavior
{
	public bool fadeIn;
	[Range(0, 1)]
	public float fadeInTime;
	
	public bool fadeOut;
	[Range(0, 1)]
	public float fadeOutTime;

	public bool fadeOutOnEnter;

	/// <summary>
	/// These flags stop the fades from repeating within one entry. They are cleared at the end of
	/// OnStateEnter.
	/// </summary>
	public bool _fadedIn;
	public bool _fadedOut;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Init(Character inCharacter)
	{
		base.Init(inCharacter);
		if (inCharacter.currentWeaponItem != null)
		{
			inCharacter.currentWeaponItem.weaponTrail.FadeIn(0);
			_fadedIn = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);

		if (fadeOut && fadeOutOnEnter)
		{
			if(character.currentWeaponItem != null)
			{
				// On entry, fadeOutTime is passed to FadeOut directly, whereas the
				// threshold-driven fades in OnStateUpdate pass 0.
				character.currentWeaponItem.weaponTrail.FadeOut(fadeOutTime);
				_fadedOut = true;
			}
		}

		// This runs after the enter fade, so both thresholds can still fire during this entry.
		_fadedIn = _fadedOut = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateUpdate(animator, stateInfo, layerIndex);

		if (fadeIn && _fadedIn == false)
		{
			// normalizedTime is not wrapped, so on a looping state each fade fires only on the
			// first pass that reaches its threshold.
			if(stateInfo.normalizedTime >= fadeInTime)
			{
				// If no weapon is equipped the flag stays false, and the fade is retried on every
				// later frame of the state.
				if (character.currentWeaponItem != null)
				{
					character.currentWeaponItem.weaponTrail.FadeIn(0);
					_fadedIn = true;
				}
			}
		}

		if (fadeOut && _fadedOut == false)
		{
			if (stateInfo.normalizedTime >= fadeOutTime)
			{
				if (character.currentWeaponItem != null)
				{
					character.currentWeaponItem.weaponTrail.FadeOut(0);
					_fadedOut = true;
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateExit(animator, stateInfo, layerIndex);
	}
}

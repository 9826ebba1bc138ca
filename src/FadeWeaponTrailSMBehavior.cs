/*
 * Fades the current weapon's trail when a sub-state machine is entered or left. Init shows the
 * trail. Entering the state machine fades it in instantly when fadeIn is set, and leaving it fades
 * it out instantly when fadeOut is set. Every call is skipped while the character has no current
 * weapon item.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class FadeWeaponTrailSMBehavior : BaseBehavior
{
	public bool fadeIn;
	public bool fadeOut;

	public bool fadeOutOnEnter;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Init(Character inCharacter)
	{
		base.Init(inCharacter);
		if (inCharacter.currentWeaponItem != null)
		{
			inCharacter.currentWeaponItem.weaponTrail.FadeIn(0);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
	{
		base.OnStateMachineEnter(animator, stateMachinePathHash);
		
		if(fadeIn)
		{
			if (character.currentWeaponItem != null)
			{
				character.currentWeaponItem.weaponTrail.FadeIn(0);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
	{
		base.OnStateMachineExit(animator, stateMachinePathHash);

		if (fadeOut)
		{
			if (character.currentWeaponItem != null)
			{
				character.currentWeaponItem.weaponTrail.FadeOut(0);
			}
		}
	}
}

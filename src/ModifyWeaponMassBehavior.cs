/*
 * Temporarily changes the mass of a Player's MeleeWeaponPointArraySweepHit while an animation
 * state is active. Init finds that component on the current weapon, or else on the item in the
 * melee equipment slot. Entry stores the current mass and then scales or replaces it, and exit
 * writes the stored value back. Non-Player characters, or weapons without that component, leave
 * every hook doing nothing.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ModifyWeaponMassBehavior : BaseBehavior
{
    [Tooltip("If the default weapon mas is less than 1 than use this number as a multiplier.")]
    public bool weaponMassBelowOneMultiply;
    public float massWhileInState;

    /// <summary>
    /// Holds the mass captured on the last entry. It is the only value exit restores, so entry and
    /// exit must alternate.
    /// </summary>
    public float _previousMass;

    public Player _player;
    public MeleeWeaponPointArraySweepHit _mwpash;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);
        if(character is Player)
        {
            _player = character as Player;
        }

        if (_player == null)
        {
            return;
        }

        if (_player.currentWeaponItem != null)
        {
            // The cast gives null when the weapon has a different functionality type, which sends
            // the lookup on to the melee slot.
            _mwpash = _player.currentWeaponItem.weaponFunctionality as MeleeWeaponPointArraySweepHit;
        }

        if (_mwpash == null)
        {
            Item primaryWeapon = _player.CharacterEquipment.itemsEquipped[(int) TalneRex.Data.EquipLocationType.Melee];
            if (primaryWeapon != null)
            {
                _mwpash = primaryWeapon.weaponFunctionality as MeleeWeaponPointArraySweepHit;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_mwpash != null)
        {
            _previousMass = _mwpash.mass;

            // The condition tests massWhileInState, not the weapon's mass. With mass 2 and
            // massWhileInState 0.5, a set flag gives 1 and a cleared flag gives 0.5. A
            // massWhileInState of 1.5 always replaces the mass.
            if (weaponMassBelowOneMultiply && massWhileInState < 1)
            {
                _mwpash.mass *= massWhileInState;
            }
            else
            {
                _mwpash.mass = massWhileInState;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_mwpash != null)
        {
            _mwpash.mass = _previousMass;
        }
    }
}

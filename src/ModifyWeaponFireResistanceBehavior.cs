/*
 * Resolves, at Init, the weapon item of a Player character. It takes the current weapon item, or
 * falls back to the item in the melee equipment slot. The enter and exit overrides have empty
 * bodies, so the base behaviour's enter and exit code does not run for states that carry this
 * behaviour.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ModifyWeaponFireResistanceBehavior : BaseBehavior
{
    public float fireResistanceTimeWhileInState;

    public Player _player;
    public Item _item;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);
        if (character is Player)
        {
            _player = character as Player;
        }

        // For a character that is not a Player, _player stays null and no item is looked up.
        if (_player == null)
        {
            return;
        }

        _item = _player.currentWeaponItem;
        if (_item == null)
        {
            // The melee slot is read by the enum's integer value used as an index into
            // itemsEquipped.
            _item = _player.CharacterEquipment.itemsEquipped[(int)TalneRex.Data.EquipLocationType.Melee];
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}

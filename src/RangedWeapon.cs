using MalbersAnimations;
using TalneRex.Manager;
using UnityEngine;

/// <summary>
/// Base type for all ranged weapon types:
/// Variations of arrow, seeking arrow, magic guns, ice guns, bombs, etc
/// are to be extended from this type.
/// </summary>
public abstract class RangedWeapon : InteractableItem
{
	[Header("Ranged Weapon Settings")]
	public float coldShakeAmount;
	public float _maximumHealth;
	public VibrationManager.TriggerEffectParams hapticTrigger;
}

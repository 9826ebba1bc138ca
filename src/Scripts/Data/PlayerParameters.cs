/*
 * Animator.StringToHash turns each name into the int ID that Animator calls take, so callers pass
 * these fields instead of strings.
 */
using UnityEngine;

// The player's animator states and parameters, hashed once.
public class PlayerParameters
{
    /// <summary>
    /// Made with the class, so each hash is computed a single time.
    /// </summary>
    public static readonly PlayerParameters Instance = new PlayerParameters();

    public int unsheathBothMeleeAnimHash = Animator.StringToHash("UnsheathBothMelee");
    public int sheatheAfterHitUnsheathAnimHash = Animator.StringToHash("SheatheAfterHitUnsheath");
    public int projectileShootAnimHash = Animator.StringToHash("ProjectileShoot");
    public int projectileReturnAnimHash = Animator.StringToHash("ProjectileReturn");
}

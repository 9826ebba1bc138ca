/*
 * ShootTowards takes the shooter, damage and faction from an ArrowData under the projectile,
 * resets it and fires it, and then places it at inFrom facing along the velocity.
 */
using UnityEngine;

// The arrow as enemies shoot it: from where it is held, at a velocity, towards the player.
public partial class Projectile
{
    [Tooltip("How much gravity the shot counts on: little or none shoots it straight, more lobs it to its target")]
    public float opt_gravity = 1f;

    public void ShootTowards(Vector3 inFrom, Vector3 inVelocity)
    {
        ArrowData arrowData = GetComponentInChildren<ArrowData>();
        Character holder = arrowData != null ? arrowData.weaponHolder : null;
        ownerIdentity = holder;
        // A zero velocity has no direction to look along, so the current rotation is kept.
        Quaternion rotation = inVelocity != Vector3.zero ? Quaternion.LookRotation(inVelocity) : _cacheTransform.rotation;
        ResetProjectile(false);
        // A missing ArrowData, or one with damage 0, falls back to overrideArrowDamage.
        ShootProjectile(inVelocity, arrowData != null && arrowData.damage != 0 ? arrowData.damage : overrideArrowDamage, true, arrowData != null && arrowData.faction == Actor.FactionEnum.Neutral);
        _cacheTransform.SetPositionAndRotation(inFrom, rotation);
        _fireLocation = _lastPosition = inFrom;
    }
}

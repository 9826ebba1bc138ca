using UnityEngine;

// The player as the enemy archers aim at it.
public partial class Player
{
    [Tooltip("Where the enemies aim at the player; the player's own transform when not set")]
    public Transform holdTransform;

    public Transform GetHoldTransform()
    {
        return holdTransform != null ? holdTransform : transform;
    }

    // A shot meant to miss passes the player by the offset: it cannot hit any of the player's colliders.
    public void TryToMissProjectile(Projectile inProjectile, Vector3 inOffset)
    {
        inProjectile.ExcludeCollisions(GetComponentsInChildren<Collider>());
    }
}

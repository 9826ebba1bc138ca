// Which of the player's collider setups is in use: 0 the normal one, 2 while aiming the bow.
public static class PlayerCollisionSettings
{
    public static int _colliderOverride;

    public static void setPlayerColliderOverride(int inOverride)
    {
        _colliderOverride = inOverride;
    }
}

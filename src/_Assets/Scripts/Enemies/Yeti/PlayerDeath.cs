// The player's death, as a boss that kills the player outright asks for it: the main player dies, its death effects and onDeath run.
public class PlayerDeath
{
    public static readonly PlayerDeath Instance = new PlayerDeath();

    // inInstant: without a death animation first; the player's Kill already takes it at once.
    public void Die(bool inInstant)
    {
        Player.Instance.Kill(false);
    }
}

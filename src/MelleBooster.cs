// The player's melee aim: held where it is while something else steers it.
public static class MelleBooster
{
    /// <summary>
    /// Static, so one value is shared by every reader.
    /// </summary>
    public static bool aimLocked;
}

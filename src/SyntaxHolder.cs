// Values that area triggers set for the player's cold: warm and weather areas change them, cold sources read them.
public static class SyntaxHolder
{
    /// <summary>
    /// Starts at 1, so cold rises unscaled until an area changes it.
    /// </summary>
    public static float coldIncreaseMultiplier = 1f;

    public static float coldDecreaseBySecond;
}

// Whether a saved game is being read back in (no animations then).
public static class LevelSerializer
{
    public static bool IsDeserializing;
}

// The game's audio settings data; GameMain loads it once while it sets up its subsystems.
public static class AudioProperties
{
    public static bool Loaded { get; private set; }

    public static void InitializeDataByLoad()
    {
        Loaded = true;
    }
}

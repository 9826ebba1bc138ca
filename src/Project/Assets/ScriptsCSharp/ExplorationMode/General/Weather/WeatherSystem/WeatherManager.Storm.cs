public partial class WeatherManager
{
    // The blizzard comes on the next frame, as when its timer runs out.
    public static void Thunderous()
    {
        // With no instance this does nothing.
        if (inst != null)
            inst._blizzardCurrentTime = inst._blizzardRandTime;
    }
}

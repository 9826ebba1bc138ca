using TalneRex.Manager;

// The world's progression flags, kept with the saved prefs.
public static class SM
{
    public static bool GetBool(string inTag)
    {
        return DataManager.Instance.PrefsData.GetBool(inTag).Value;
    }
}

public static class WorldProgressionTags
{
    public const string Quenef_SnowPostActive = "Quenef_SnowPostActive";
}

// Constants shared by the game's data.
public static class GameDefines
{
    public const string noneString = "None";
    // The convert tag of an object that turns into nothing when destroyed.
    public const string InvalidConvertTag = "";
    // Hours in a game day, the unit of the weather's time of day.
    public const float gameDayLength_0600_max_1800_min = 24f;
}

// The game's MessageKit message types.
public static class Messages
{
    public const int DayNightCycle_DayChanged = 1;
    public const int OnInventoryChange = 2;
    public const int GameplayUIToggle = 3;
}

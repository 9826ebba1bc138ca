// Where a trigger stands with the player: working, or left for good.
public enum TriggerStatus
{
    Active,
    FullyExit
}

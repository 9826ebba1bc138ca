/// <summary>
/// Interaction kinds; each name also forms the prompt's localization ID.
/// </summary>
public enum InteractType
{
    LongRange,
    PickUpItem,
    PickUpMemory,
    ButtonPanel,
    Chest,
    ACT,
    Puzzle,
    Quest,
    HapticsFeedBack,
    Locational
}

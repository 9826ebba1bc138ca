namespace TalneRex.Data
{
    // The item kinds the player's data looks for by name (see GameData.EnumerateItem); a kind's tiers are its ID * 10 to * 10 + 9.
    public enum ItemsID
    {
        Invalid = -1,
        Arrows,
        MotherCookpotFragment,
        MotherCookpotStoveFragment,
        PowerGreavesThree
    }
}

using System;

public enum StatusAilmentType
{
    Paralysis
}

// A paralysis the player can suffer; a local one stops saving and loading.
[Serializable]
public class Paralysis
{
    public enum ParalysedType
    {
        None,
        Local,
        Full
    }

    public ParalysedType Affliction;
}

// What the menus read of the player.
public partial class Player
{
    public int CharacterID;
    public Paralysis paralysis = new Paralysis();

    public bool IsStatusBad(StatusAilmentType inType)
    {
        return inType == StatusAilmentType.Paralysis && paralysis.Affliction != Paralysis.ParalysedType.None;
    }
}

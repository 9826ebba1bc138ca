// What the characters know about the player as a group.
public class CharacterHandler
{
    public static CharacterHandler Instance { get; } = new CharacterHandler();

    // Some AI has the player as its target.
    public bool playerIsTargeted;
}

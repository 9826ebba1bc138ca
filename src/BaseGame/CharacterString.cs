// An actor on a string to a character, which the grappling hook's auto aim may lock on to.
public class CharacterString : Actor
{
    /// <summary>
    /// Public, so it is set in the inspector or by whatever creates the string.
    /// </summary>
    public Character character;
}

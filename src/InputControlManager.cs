using System.Collections.Generic;

// Which kinds of the player's input are let through at the moment.
public class InputControlManager
{
    public enum PlayerInputAllowed
    {
        Combat
    }

    public static InputControlManager instance = new InputControlManager();

    public HashSet<PlayerInputAllowed> _blocked = new HashSet<PlayerInputAllowed>();

    /// <summary>
    /// Allowing removes the kind from the blocked set and blocking adds it. Repeating either call
    /// changes nothing.
    /// </summary>
    public void SetInputAllowed(PlayerInputAllowed inInput, bool inAllowed)
    {
        if (inAllowed)
            _blocked.Remove(inInput);
        else
            _blocked.Add(inInput);
    }
}

using UnityEngine;

// The game-wide character settings; a character that falls against a climbable wall takes hold of it on its own.
public class GlobalSettings
{
    public static readonly GlobalSettings Instance = new GlobalSettings();

    // The player of that controller starts climbing when it is at a climbable wall.
    public bool TryClimb(CharacterController inController)
    {
        Player player = inController != null ? inController.GetComponentInParent<Player>() : null;
        if (player == null || !player.IsOnWall())
            return false;
        player.TryToClimb(1f);
        return true;
    }
}

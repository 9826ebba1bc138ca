using UnityEngine;

// Follows the pause button while the cursor is taken by aiming: the game pauses when it is pressed.
public class PauseUnpauseGame : MonoBehaviour
{
    public static bool _watching;

    public static void WatchForPause()
    {
        _watching = Cursor.lockState == CursorLockMode.Locked;
    }
}

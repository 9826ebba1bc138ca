using UnityEngine;

// The state of the mouse that aiming takes over: the cursor lock and whether the mouse input was reset.
public static class GlobalInputManager
{
    public static bool MouseInputReset;

    public static bool CursorLocked
    {
        get { return Cursor.lockState == CursorLockMode.Locked; }
        set { Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None; }
    }
}

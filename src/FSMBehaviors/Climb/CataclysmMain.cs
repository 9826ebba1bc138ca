using System.Collections.Generic;
using UnityEngine;

// The player's action buttons, read from the input's buttons of the same name. A buffered press stays usable for a moment.
public static class CataclysmMain
{
    public enum PlayerAction
    {
        Jump,
        BumpUp
    }

    [Tooltip("How long a buffered press waits to be used")]
    public static float bufferTime = 0.2f;

    static readonly Dictionary<PlayerAction, float> _pressed = new Dictionary<PlayerAction, float>();

    public static bool ActionButtonDown(PlayerAction inAction)
    {
        return Input.GetButtonDown(inAction.ToString());
    }

    // True once for a press made within the buffer time.
    public static bool ActionButtonBuffer(PlayerAction inAction)
    {
        if (ActionButtonDown(inAction))
            _pressed[inAction] = Time.time;
        if (!_pressed.TryGetValue(inAction, out float pressedTime) || Time.time - pressedTime > bufferTime)
            return false;
        _pressed.Remove(inAction);
        return true;
    }
}

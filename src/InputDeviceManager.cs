/*
 * Reports whether InControl's active device has the PlayStation 4 style.
 */
using InControl;

// The controller the player is using.
public class InputDeviceManager
{
    public static readonly InputDeviceManager Instance = new InputDeviceManager();

    public bool isPS4
    {
        // False while InControl has no active device.
        get { return InputManager.ActiveDevice != null && InputManager.ActiveDevice.DeviceStyle == InputDeviceStyle.PlayStation4; }
    }
}

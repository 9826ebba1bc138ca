using InControl;

public partial class Controls
{
    // The kind of device the player used last: the keyboard (with the mouse) or a controller.
    public InputDeviceClass GetLastDeviceClass()
    {
        return _usingKeyboardMouse ? InputDeviceClass.Keyboard : InputDeviceClass.Controller;
    }
}

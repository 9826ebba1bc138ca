// Stand-in for InControl: InputControlType, Key, Mouse and the other enums the game names.
namespace InControl
{
    /// <summary>
    /// InControl defines many more members than these, so past the first few the numeric values
    /// need not match InControl's.
    /// </summary>
    public enum InputControlType
    {
        None,
        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, LeftStickButton,
        RightStickUp, RightStickDown, RightStickLeft, RightStickRight, RightStickButton,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        LeftTrigger, RightTrigger, LeftBumper, RightBumper,
        Action1, Action2, Action3, Action4,
        Back, Start, Select, System, Options, Pause, Menu, Share, Home, View, Command,
        LeftStickX, LeftStickY, RightStickX, RightStickY, DPadX, DPadY
    }

    public enum Key
    {
        None, Shift, Alt, Command, Control,
        LeftShift, LeftAlt, LeftCommand, LeftControl, RightShift, RightAlt, RightCommand, RightControl,
        Escape, F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Key0, Key1, Key2, Key3, Key4, Key5, Key6, Key7, Key8, Key9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Backquote, Minus, Equals, Backspace, Tab, LeftBracket, RightBracket, Backslash, Semicolon, Quote, Return,
        Comma, Period, Slash, Space, Insert, Delete, Home, End, PageUp, PageDown,
        LeftArrow, RightArrow, UpArrow, DownArrow,
        Pad0, Pad1, Pad2, Pad3, Pad4, Pad5, Pad6, Pad7, Pad8, Pad9,
        Numlock, PadDivide, PadMultiply, PadMinus, PadPlus, PadEnter, PadPeriod, CapsLock
    }

    public enum Mouse
    {
        None, LeftButton, RightButton, MiddleButton, NegativeX, PositiveX, NegativeY, PositiveY,
        PositiveScrollWheel, NegativeScrollWheel, Button4, Button5, Button6, Button7
    }

    public enum BindingSourceType { None, DeviceBindingSource, KeyBindingSource, MouseBindingSource }
    public enum InputDeviceClass { Unknown, Controller, Keyboard, Mouse }
    public enum InputDeviceStyle { Unknown, Generic, Xbox360, XboxOne, PlayStation4, PlayStation5, NintendoSwitch, Steam }

    // Which inputs a rebinding listens to (the game sets BindingListenOptions.Platform); Any listens to all.
    public enum ListenPlatform { Any, Keyboard, InControl }
}

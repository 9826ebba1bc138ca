// Stand-in for UnityEngine: Input, KeyCode, Cursor, CursorLockMode, Screen, Resolution, FullScreenMode.
using System.Collections.Generic;

namespace UnityEngine
{
    // Answers from state that the start or a test sets (SetKey, SetButton, SetAxis, SetMouseButton, ...), else at rest.
    // A change made now shows as GetKeyDown/GetKeyUp (and typed text / scroll) during the next frame only.
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> s_KeyDown = new Dictionary<KeyCode, int>(), s_KeyUp = new Dictionary<KeyCode, int>();
        static readonly HashSet<string> s_Buttons = new HashSet<string>();
        static readonly Dictionary<string, int> s_ButtonDown = new Dictionary<string, int>(), s_ButtonUp = new Dictionary<string, int>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static string s_InputString = ""; static int s_InputStringFrame = -1;
        static Vector2 s_Scroll; static int s_ScrollFrame = -1;
        static int s_AnyDownFrame = -1;

        static Input() { EngineLoop.AddReset(ResetState); }
        static int NextFrame => Time.frameCount + 1;

        static void ResetState()
        {
            s_Keys.Clear(); s_KeyDown.Clear(); s_KeyUp.Clear(); s_Buttons.Clear(); s_ButtonDown.Clear(); s_ButtonUp.Clear(); s_Axes.Clear();
            s_InputString = ""; s_InputStringFrame = s_ScrollFrame = s_AnyDownFrame = -1; s_Scroll = Vector2.zero;
            mousePosition = Vector3.zero;
        }

        // Stand-in only: setters.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down ? !s_Keys.Add(key) : !s_Keys.Remove(key)) return;
            (down ? s_KeyDown : s_KeyUp)[key] = NextFrame;
            if (down) s_AnyDownFrame = NextFrame;
        }
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);
        public static void SetButton(string buttonName, bool down)
        {
            if (down ? !s_Buttons.Add(buttonName) : !s_Buttons.Remove(buttonName)) return;
            (down ? s_ButtonDown : s_ButtonUp)[buttonName] = NextFrame;
            if (down) s_AnyDownFrame = NextFrame;
        }
        public static void SetAxis(string axisName, float value) { if (value == 0f) s_Axes.Remove(axisName); else s_Axes[axisName] = value; }
        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        public static void SetMouseScrollDelta(Vector2 delta) { s_Scroll = delta; s_ScrollFrame = NextFrame; }
        public static void SetInputString(string typed) { s_InputString = typed ?? ""; s_InputStringFrame = NextFrame; }

        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_KeyDown.TryGetValue(key, out var f) && f == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => s_KeyUp.TryGetValue(key, out var f) && f == Time.frameCount;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// A button name that was never set reads false here, while Unity throws ArgumentException
        /// for a button that is not set up in the Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName) => buttonName != null && s_Buttons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => buttonName != null && s_ButtonDown.TryGetValue(buttonName, out var f) && f == Time.frameCount;
        public static bool GetButtonUp(string buttonName) => buttonName != null && s_ButtonUp.TryGetValue(buttonName, out var f) && f == Time.frameCount;
        /// <summary>
        /// An axis that was never set reads 0 here, while Unity throws ArgumentException for an
        /// axis name that is not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axisName != null && s_Axes.TryGetValue(axisName, out var v) ? v : 0f;
        /// <summary>
        /// In Unity, GetAxis applies smoothing and GetAxisRaw does not, but here both give the set
        /// value unchanged.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static void ResetInputAxes() { s_Axes.Clear(); s_Keys.Clear(); s_Buttons.Clear(); }

        /// <summary>
        /// This has a public setter here, while in Unity mousePosition is read-only and follows the
        /// pointer.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta => s_ScrollFrame == Time.frameCount ? s_Scroll : Vector2.zero;
        public static string inputString => s_InputStringFrame == Time.frameCount ? s_InputString : "";
        public static bool anyKey => s_Keys.Count > 0 || s_Buttons.Count > 0;
        public static bool anyKeyDown => s_AnyDownFrame == Time.frameCount;
        /// <summary>
        /// These are fixed answers whatever the hardware: a mouse is always present, touch is never
        /// supported, and no touches or joysticks are reported. Unity reports the real devices.
        /// </summary>
        public static bool mousePresent => true;
        public static bool touchSupported => false;
        public static int touchCount => 0;
        public static string[] GetJoystickNames() => new string[0];
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
        JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19,
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        static Cursor() { EngineLoop.AddReset(() => { visible = true; lockState = CursorLockMode.None; }); }
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    // The screen the game would draw to: 1920x1080 full screen until SetResolution changes it.
    public static class Screen
    {
        static Screen() { EngineLoop.AddReset(Defaults); }
        static void Defaults() { width = 1920; height = 1080; fullScreenMode = FullScreenMode.FullScreenWindow; }
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        /// <summary>
        /// Fixed at 96, while Unity reports the display's DPI, or 0 when it is unknown.
        /// </summary>
        public static float dpi => 96f;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static bool fullScreen { get => fullScreenMode != FullScreenMode.Windowed; set => fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        /// <summary>
        /// The refresh rate is fixed at 60 and the resolutions list holds only the current size,
        /// while Unity reports the monitor's actual modes.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static void SetResolution(int width, int height, bool fullscreen) => SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate = 0)
        {
            // The new size takes effect at once and preferredRefreshRate is ignored. In Unity the
            // switch happens when the current frame ends.
            Screen.width = width; Screen.height = height; fullScreenMode = fullscreenMode;
        }
    }
}

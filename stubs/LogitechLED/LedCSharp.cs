// Stand-in for the Logitech LED Illumination SDK (LedCSharp): a keyboard that keeps the lighting set on it, in percent per colour.
using System.Collections.Generic;
using UnityEngine;

namespace LedCSharp
{
    public enum keyboardNames
    {
        ESC, F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, PRINT_SCREEN, SCROLL_LOCK, PAUSE_BREAK, INSERT, HOME,
        PAGE_UP, NUM_LOCK, NUM_SLASH, NUM_ASTERISK, NUM_MINUS, TILDE, ONE, TWO, THREE, FOUR, FIVE, SIX, SEVEN, EIGHT,
        NINE, ZERO, MINUS, EQUALS, BACKSPACE, DELETE, END, PAGE_DOWN, NUM_SEVEN, NUM_EIGHT, NUM_NINE, NUM_PLUS, TAB,
        Q, W, E, R, T, Y, U, I, O, P, OPEN_BRACKET, CLOSE_BRACKET, BACKSLASH, NUM_FOUR, NUM_FIVE, NUM_SIX, CAPS_LOCK,
        A, S, D, F, G, H, J, K, L, SEMICOLON, APOSTROPHE, ENTER, NUM_ONE, NUM_TWO, NUM_THREE, NUM_ENTER, LEFT_SHIFT,
        Z, X, C, V, B, N, M, COMMA, PERIOD, FORWARD_SLASH, RIGHT_SHIFT, ARROW_UP, NUM_ZERO, NUM_PERIOD, LEFT_CONTROL,
        LEFT_WINDOWS, LEFT_ALT, SPACE, RIGHT_ALT, RIGHT_WINDOWS, APPLICATION_SELECT, RIGHT_CONTROL, ARROW_LEFT,
        ARROW_DOWN, ARROW_RIGHT
    }

    public enum LogiDeviceType { Keyboard }

    public static class LedCSharp_1_0
    {
        public static bool Initialized { get; private set; }
        public static LogiDeviceType TargetDevice { get; private set; }
        public static (int r, int g, int b) Lighting { get; private set; }
        public static readonly Dictionary<keyboardNames, (int r, int g, int b)> KeyLighting = new Dictionary<keyboardNames, (int r, int g, int b)>();
        static LedCSharp_1_0() => EngineLoop.AddReset(() => { logiLedShutdown(); TargetDevice = default; });

        /// <summary>
        /// In this stub, logiLedInit always reports success. In the Logitech SDK it returns false
        /// when it cannot connect to the Logitech software.
        /// </summary>
        public static bool logiLedInit() => Initialized = true;
        public static bool logiLedSetTargetDevice(LogiDeviceType device) { TargetDevice = device; return Initialized; }
        public static bool logiLedSetLighting(int red, int green, int blue)
        {
            if (!Initialized) return false;
            Lighting = (red, green, blue);
            KeyLighting.Clear();
            return true;
        }
        public static bool logiLedSetLightingForKeyWithKeyName(keyboardNames key, int red, int green, int blue)
        {
            if (!Initialized) return false;
            KeyLighting[key] = (red, green, blue);
            return true;
        }
        // Back to the lighting the keyboard had before the game set any: off.
        public static bool logiLedRestoreLighting() => logiLedSetLighting(0, 0, 0);
        public static void logiLedShutdown() { logiLedRestoreLighting(); Initialized = false; }
    }
}

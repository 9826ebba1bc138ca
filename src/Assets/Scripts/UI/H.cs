/*
 * Each helper stands alone. The only state is InputS, whose device property reads InControl's
 * active device afresh on every access.
 */
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalneRex.SaveSystem { }
namespace TalneRex.Users { }

namespace TalneRex
{
    // Small UI helpers: the event system's selection, drop-downs, the cursor and the names shown for bindings.
    public static class H
    {
        public class InputStatus
        {
            /// <summary>
            /// Not cached: each read returns whatever device InControl reports as active at that
            /// moment.
            /// </summary>
            public InputDevice device => InputManager.ActiveDevice;
        }

        public static readonly InputStatus InputS = new InputStatus();

        public static void SafeSetActive(GameObject inGameObject, bool inActive)
        {
            // Skips a null object and calls SetActive only when the state would actually change.
            if (inGameObject != null && inGameObject.activeSelf != inActive)
                inGameObject.SetActive(inActive);
        }

        public static void SetEventSystemObject(GameObject inSelected)
        {
            EventSystem es = EventSystem.current;
            // When the event system is already in the middle of a selection change, the call does
            // nothing.
            if (es != null && !es.alreadySelecting)
                es.SetSelectedGameObject(inSelected);
        }

        public static void CloseAllDropDowns()
        {
            // FindObjectsOfType returns only active objects, so dropdowns under inactive objects
            // are not hidden.
            foreach (Dropdown dropdown in Object.FindObjectsOfType<Dropdown>())
                dropdown.Hide();
        }

        public static void ResetCursor()
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }

        public static string GetKeyboardName(Key inKey)
        {
            string name = inKey.ToString();
            // Digit keys drop their three-letter prefix, e.g. Key.Key5 gives "5" and Key.Pad5
            // gives "Num 5".
            if (inKey >= Key.Key0 && inKey <= Key.Key9)
                return name.Substring(3);
            if (inKey >= Key.Pad0 && inKey <= Key.Pad9)
                return "Num " + name.Substring(3);
            return name;
        }

        // Face buttons are named as the device's style shows them.
        public static string GetNonKeyboardName(BindingSource inBinding, InputDevice inDevice)
        {
            // Any binding that is not a DeviceBindingSource shows its own Name.
            if (!(inBinding is DeviceBindingSource device))
                return inBinding.Name;
            // A null device, or any style other than PlayStation 4 or 5, gets the A, B, X and Y
            // letters.
            bool playStation = inDevice != null && (inDevice.DeviceStyle == InputDeviceStyle.PlayStation4 || inDevice.DeviceStyle == InputDeviceStyle.PlayStation5);
            switch (device.Control)
            {
                case InputControlType.Action1: return playStation ? "Cross" : "A";
                case InputControlType.Action2: return playStation ? "Circle" : "B";
                case InputControlType.Action3: return playStation ? "Square" : "X";
                case InputControlType.Action4: return playStation ? "Triangle" : "Y";
                default: return device.Name;
            }
        }
    }
}

// Stand-in for InControl: InputManager, InputDevice, InputControl; values come from code that sets them (SetControl), else at rest.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    // Value committed once per frame (on first read or by the loop), so WasPressed/WasReleased hold for that one frame.
    public abstract class OneAxisInputControl
    {
        float value, lastValue;
        int frame = -1;

        internal abstract float Sample();
        internal void Commit()
        {
            if (frame == Time.frameCount) return;
            frame = Time.frameCount;
            lastValue = value;
            value = Sample();
        }

        public float Value { get { Commit(); return value; } }
        public float LastValue { get { Commit(); return lastValue; } }
        public bool IsPressed => Value != 0;
        public bool State => IsPressed;
        public bool LastState => LastValue != 0;
        public bool WasPressed => IsPressed && !LastState;
        public bool WasReleased => !IsPressed && LastState;
        public bool HasChanged => Value != LastValue;

        public static implicit operator bool(OneAxisInputControl control) => control != null && control.IsPressed;
    }

    public class InputControl : OneAxisInputControl
    {
        public InputControlType Target { get; }
        internal float target;
        public InputControl(InputControlType type) { Target = type; }
        internal override float Sample() => target;
    }

    public class InputDevice
    {
        public static readonly InputDevice Null = new InputDevice("None");

        public string Name;
        public InputDeviceClass DeviceClass = InputDeviceClass.Controller;
        public InputDeviceStyle DeviceStyle = InputDeviceStyle.Unknown;
        readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

        public InputDevice(string name = "Controller") { Name = name; }

        public InputControl GetControl(InputControlType type)
        {
            if (!controls.TryGetValue(type, out var c)) controls[type] = c = new InputControl(type);
            return c;
        }

        // Stand-in only: what a test or the start sets as the control's value.
        public void SetControl(InputControlType type, float value)
        {
            if (this == Null) return;
            GetControl(type).target = value;
            InputManager.ActiveDevice = this;
        }

        internal IEnumerable<InputControl> Controls => controls.Values;
        internal void CommitAll() { foreach (var c in controls.Values) c.Commit(); }
    }

    public static class InputManager
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();
        static InputDevice active;

        public static event Action OnSetup, OnActiveDeviceChanged, OnDeviceAttached, OnDeviceDetached, OnDeviceConnected, OnDeviceInvalidated;

        static InputManager()
        {
            EngineLoop.AddSystem(LoopPhase.Update, Update);
            EngineLoop.AddReset(() => { devices.Clear(); active = null; PlayerActionSet.sets.Clear(); });
        }

        public static bool Enabled { get; set; } = true;
        public static ReadOnlyCollection<InputDevice> Devices => devices.AsReadOnly();
        public static ReadOnlyCollection<InputDevice> ActiveDevicesList => devices.AsReadOnly();

        public static InputDevice ActiveDevice
        {
            get => active ?? InputDevice.Null;
            set
            {
                var d = value == InputDevice.Null ? null : value;
                if (d == active) return;
                if (d != null && !devices.Contains(d)) AttachDevice(d);
                active = d;
                OnActiveDeviceChanged?.Invoke();
            }
        }

        public static void AttachDevice(InputDevice device)
        {
            if (device == null || device == InputDevice.Null || devices.Contains(device)) return;
            devices.Add(device);
            OnDeviceAttached?.Invoke();
            OnDeviceConnected?.Invoke();
            if (active == null) ActiveDevice = device;
        }

        public static void DetachDevice(InputDevice device)
        {
            if (!devices.Remove(device)) return;
            OnDeviceDetached?.Invoke();
            if (active == device) ActiveDevice = devices.Count > 0 ? devices[0] : null;
        }

        // Stand-in only: raises OnSetup as InControlManager does when it starts.
        public static void Setup() => OnSetup?.Invoke();

        static void Update()
        {
            if (!Enabled) return;
            foreach (var d in devices.ToArray()) d.CommitAll();
            PlayerActionSet.UpdateAll();
        }
    }

    /// <summary>
    /// Empty in this stub. In InControl, InControlInputModule is a Unity event-system input module
    /// that moves, submits and cancels in the UI from the active device.
    /// </summary>
    public class InControlInputModule : MonoBehaviour { }
}

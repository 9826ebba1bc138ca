// Stand-in for InControl: PlayerActionSet, PlayerAction, binding sources, KeyCombo and listening for new bindings.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using UnityEngine;

namespace InControl
{
    public abstract class PlayerActionSet
    {
        internal static readonly List<WeakReference<PlayerActionSet>> sets = new List<WeakReference<PlayerActionSet>>();
        readonly List<PlayerAction> actions = new List<PlayerAction>();
        internal PlayerAction listening;

        protected PlayerActionSet() { sets.Add(new WeakReference<PlayerActionSet>(this)); }

        public ReadOnlyCollection<PlayerAction> Actions => actions.AsReadOnly();
        public InputDevice Device { get; set; }
        public InputDevice ActiveDevice => Device ?? InputManager.ActiveDevice;
        public bool Enabled { get; set; } = true;
        public BindingListenOptions ListenOptions { get; set; } = new BindingListenOptions();
        public InputDeviceClass LastDeviceClass { get; internal set; }

        /// <summary>
        /// A repeated name is accepted here, and Load then sends every line with that name to the
        /// first such action; the real CreatePlayerAction throws when the name is already in the
        /// set.
        /// </summary>
        public PlayerAction CreatePlayerAction(string name) => new PlayerAction(name, this);
        internal void Add(PlayerAction a) => actions.Add(a);

        // One line per action: its name, then its bindings, tab-separated.
        public string Save()
        {
            var sb = new StringBuilder();
            foreach (var a in actions)
                sb.Append(a.Name).Append(string.Concat(a.Bindings.Select(b => "\t" + b.Save()))).Append('\n');
            return sb.ToString();
        }

        /// <summary>
        /// This tab-and-newline text format differs from the real InControl, whose Save gives
        /// base64-encoded binary and whose Load expects it, so saved strings from one are not read
        /// by the other.
        /// </summary>
        public void Load(string data)
        {
            if (string.IsNullOrEmpty(data)) return;
            foreach (var line in data.Split('\n'))
            {
                var parts = line.Split('\t');
                var a = actions.Find(x => x.Name == parts[0]);
                if (a == null) continue;
                a.ClearBindings();
                foreach (var p in parts.Skip(1)) { var b = BindingSource.Load(p); if (b != null) a.AddBinding(b); }
            }
        }

        internal static void UpdateAll()
        {
            sets.RemoveAll(w => !w.TryGetTarget(out _));
            foreach (var w in sets.ToArray())
                if (w.TryGetTarget(out var s) && s.Enabled)
                {
                    foreach (var a in s.actions) a.Commit();
                    s.listening?.Detect();
                }
        }
    }

    public class BindingListenOptions
    {
        public bool IncludeControllers = true, IncludeKeys = true, IncludeMouseButtons, IncludeModifiersAsFirstClassKeys, RejectRedundantBindings;
        public int MaxAllowedBindings;
        public BindingSource ReplaceBinding;
        public ListenPlatform Platform;
        public Func<PlayerAction, BindingSource, bool> OnBindingFound;
        public Action<PlayerAction, BindingSource> OnBindingAdded, OnBindingRejected;
    }

    public class PlayerAction : OneAxisInputControl
    {
        readonly List<BindingSource> bindings = new List<BindingSource>(), defaults = new List<BindingSource>();
        BindingListenOptions listenOptions;

        public string Name { get; }
        public PlayerActionSet Owner { get; }
        public bool Enabled { get; set; } = true;
        public InputControlType LastInputType { get; private set; }
        public InputDeviceClass LastDeviceClass { get; private set; }
        public ReadOnlyCollection<BindingSource> Bindings => bindings.AsReadOnly();
        public ReadOnlyCollection<BindingSource> UnfilteredBindings => bindings.AsReadOnly();
        public BindingListenOptions ListenOptions { get => listenOptions ?? Owner.ListenOptions; set => listenOptions = value; }
        public InputDevice ActiveDevice => Owner.ActiveDevice;
        public bool IsListeningForBinding => Owner.listening == this;

        public PlayerAction(string name, PlayerActionSet owner)
        {
            Name = name; Owner = owner;
            owner.Add(this);
        }

        internal override float Sample()
        {
            if (!Enabled || !Owner.Enabled) return 0;
            float best = 0;
            foreach (var b in bindings)
            {
                float v = b.GetValue(Owner.ActiveDevice);
                if (Math.Abs(v) <= Math.Abs(best)) continue;
                best = v;
                LastDeviceClass = Owner.LastDeviceClass = b.DeviceClass;
                LastInputType = b is DeviceBindingSource d ? d.Control : InputControlType.None;
            }
            return best;
        }

        public void AddDefaultBinding(params Key[] keys) => AddDefaultBinding(new KeyBindingSource(keys));
        public void AddDefaultBinding(InputControlType control) => AddDefaultBinding(new DeviceBindingSource(control));
        public void AddDefaultBinding(Mouse control) => AddDefaultBinding(new MouseBindingSource(control));
        public void AddDefaultBinding(BindingSource binding)
        {
            if (!defaults.Contains(binding)) defaults.Add(binding);
            AddBinding(binding);
        }

        public bool AddBinding(BindingSource binding)
        {
            if (binding == null || bindings.Contains(binding)) return false;
            bindings.Add(binding);
            binding.BoundTo = this;
            return true;
        }
        public bool HasBinding(BindingSource binding) => bindings.Contains(binding);
        public void RemoveBinding(BindingSource binding) => bindings.Remove(binding);
        public void ClearBindings() => bindings.Clear();
        public void ClearControllerBindings() => bindings.RemoveAll(b => b is DeviceBindingSource);
        public void ResetBindings() { bindings.Clear(); bindings.AddRange(defaults); }

        public void ListenForBinding() => Owner.listening = this;
        public void StopListeningForBinding() { if (IsListeningForBinding) Owner.listening = null; }

        // Called each frame while listening: the first newly pressed input becomes the binding.
        internal void Detect()
        {
            var o = ListenOptions;
            var found = Candidates(o).FirstOrDefault();
            if (found == null) return;
            if (o.OnBindingFound != null && !o.OnBindingFound(this, found)) return;
            StopListeningForBinding();
            if (HasBinding(found) && o.RejectRedundantBindings) { o.OnBindingRejected?.Invoke(this, found); return; }
            if (o.ReplaceBinding != null) bindings.Remove(o.ReplaceBinding);
            else if (o.MaxAllowedBindings > 0) while (bindings.Count >= o.MaxAllowedBindings) bindings.RemoveAt(0);
            AddBinding(found);
            o.OnBindingAdded?.Invoke(this, found);
        }

        IEnumerable<BindingSource> Candidates(BindingListenOptions o)
        {
            bool keyboard = o.Platform != ListenPlatform.InControl, controller = o.Platform != ListenPlatform.Keyboard;
            if (keyboard && o.IncludeKeys)
                foreach (Key k in Enum.GetValues(typeof(Key)))
                {
                    if (k == Key.None || (!o.IncludeModifiersAsFirstClassKeys && KeyCombo.IsModifier(k)) || !KeyCombo.KeyDown(k)) continue;
                    var combo = new KeyCombo();
                    if (!o.IncludeModifiersAsFirstClassKeys)
                        foreach (var m in new[] { Key.Shift, Key.Alt, Key.Control, Key.Command }) if (KeyCombo.KeyHeld(m)) combo.Add(m);
                    combo.Add(k);
                    yield return new KeyBindingSource(combo);
                }
            if (keyboard && o.IncludeMouseButtons)
                foreach (var m in new[] { Mouse.LeftButton, Mouse.RightButton, Mouse.MiddleButton, Mouse.Button4, Mouse.Button5, Mouse.Button6, Mouse.Button7 })
                    if (Input.GetMouseButtonDown(MouseBindingSource.ButtonIndex(m))) yield return new MouseBindingSource(m);
            if (controller && o.IncludeControllers && Owner.ActiveDevice != InputDevice.Null)
                foreach (var c in Owner.ActiveDevice.Controls.ToArray())
                    if (c.WasPressed) yield return new DeviceBindingSource(c.Target);
        }
    }

    public abstract class BindingSource : IEquatable<BindingSource>
    {
        public PlayerAction BoundTo { get; internal set; }
        public abstract float GetValue(InputDevice device);
        public bool GetState(InputDevice device) => GetValue(device) != 0;
        public abstract string Name { get; }
        public abstract string DeviceName { get; }
        public abstract BindingSourceType BindingSourceType { get; }
        public virtual InputDeviceClass DeviceClass => InputDeviceClass.Unknown;

        internal abstract string Save();
        internal static BindingSource Load(string s)
        {
            if (s.Length < 2 || s[1] != ':') return null;
            var v = s.Substring(2);
            switch (s[0])
            {
                case 'K': return new KeyBindingSource(KeyCombo.Parse(v));
                case 'D': return Enum.TryParse(v, out InputControlType c) ? new DeviceBindingSource(c) : null;
                case 'M': return Enum.TryParse(v, out Mouse m) ? new MouseBindingSource(m) : null;
            }
            return null;
        }

        public bool Equals(BindingSource other) => other is object && Save() == other.Save();
        public override bool Equals(object obj) => Equals(obj as BindingSource);
        public override int GetHashCode() => Save().GetHashCode();
        public static bool operator ==(BindingSource a, BindingSource b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(BindingSource a, BindingSource b) => !(a == b);
        public override string ToString() => Name;
    }

    public class KeyBindingSource : BindingSource
    {
        public KeyCombo Control { get; }
        public KeyBindingSource(KeyCombo control) { Control = control; }
        public KeyBindingSource(params Key[] keys) { Control = new KeyCombo(keys); }
        public override float GetValue(InputDevice device) => Control.IsPressed ? 1 : 0;
        public override string Name => Control.ToString();
        public override string DeviceName => "Keyboard";
        public override BindingSourceType BindingSourceType => BindingSourceType.KeyBindingSource;
        public override InputDeviceClass DeviceClass => InputDeviceClass.Keyboard;
        internal override string Save() => "K:" + Control;
    }

    public class DeviceBindingSource : BindingSource
    {
        public InputControlType Control { get; }
        public DeviceBindingSource(InputControlType control) { Control = control; }
        public override float GetValue(InputDevice device) => device == null || device == InputDevice.Null ? 0 : device.GetControl(Control).Value;
        public override string Name => Control.ToString();
        public override string DeviceName => "Controller";
        public override BindingSourceType BindingSourceType => BindingSourceType.DeviceBindingSource;
        public override InputDeviceClass DeviceClass => InputDeviceClass.Controller;
        internal override string Save() => "D:" + Control;
    }

    public class MouseBindingSource : BindingSource
    {
        public Mouse Control { get; }
        public MouseBindingSource(Mouse control) { Control = control; }
        internal static int ButtonIndex(Mouse m) => m == Mouse.LeftButton ? 0 : m == Mouse.RightButton ? 1 : m == Mouse.MiddleButton ? 2 : m - Mouse.Button4 + 3;
        public override float GetValue(InputDevice device)
        {
            switch (Control)
            {
                case Mouse.None: return 0;
                case Mouse.PositiveX: return Math.Max(0, Input.GetAxisRaw("Mouse X"));
                case Mouse.NegativeX: return Math.Max(0, -Input.GetAxisRaw("Mouse X"));
                case Mouse.PositiveY: return Math.Max(0, Input.GetAxisRaw("Mouse Y"));
                case Mouse.NegativeY: return Math.Max(0, -Input.GetAxisRaw("Mouse Y"));
                case Mouse.PositiveScrollWheel: return Math.Max(0, Input.GetAxisRaw("Mouse ScrollWheel"));
                case Mouse.NegativeScrollWheel: return Math.Max(0, -Input.GetAxisRaw("Mouse ScrollWheel"));
                default: return Input.GetMouseButton(ButtonIndex(Control)) ? 1 : 0;
            }
        }
        public override string Name => Control.ToString();
        public override string DeviceName => "Mouse";
        public override BindingSourceType BindingSourceType => BindingSourceType.MouseBindingSource;
        public override InputDeviceClass DeviceClass => InputDeviceClass.Mouse;
        internal override string Save() => "M:" + Control;
    }

    // Keys read through UnityEngine.Input (Key mapped to KeyCode by name).
    public struct KeyCombo
    {
        /// <summary>
        /// Once this list exists, copies of a KeyCombo share it, so Add on a copy changes the
        /// original too; the real KeyCombo holds its keys by value inside the struct.
        /// </summary>
        List<Key> keys;

        public KeyCombo(params Key[] keys) { this.keys = new List<Key>(keys); }

        public int IncludeCount => keys?.Count ?? 0;
        public Key Get(int index) => keys[index];
        public void Add(Key key) { (keys ??= new List<Key>()).Add(key); }
        public bool IsPressed => IncludeCount > 0 && keys.All(KeyHeld);

        public override string ToString() => IncludeCount == 0 ? "" : string.Join("+", keys);
        public static KeyCombo Parse(string s)
            => new KeyCombo(s.Split('+').Where(x => Enum.TryParse(x, out Key _)).Select(x => (Key)Enum.Parse(typeof(Key), x)).ToArray());

        internal static bool IsModifier(Key k) => k >= Key.Shift && k <= Key.RightControl;
        internal static bool KeyHeld(Key k) => KeyCodes(k).Any(Input.GetKey);
        internal static bool KeyDown(Key k) => KeyCodes(k).Any(Input.GetKeyDown);

        static KeyCode[] KeyCodes(Key k)
        {
            switch (k)
            {
                case Key.Shift: return new[] { KeyCode.LeftShift, KeyCode.RightShift };
                case Key.Alt: return new[] { KeyCode.LeftAlt, KeyCode.RightAlt };
                case Key.Control: return new[] { KeyCode.LeftControl, KeyCode.RightControl };
                case Key.Command: return new[] { KeyCode.LeftCommand, KeyCode.RightCommand };
            }
            string n = k.ToString();
            if (k >= Key.Key0 && k <= Key.Key9) n = "Alpha" + n.Substring(3);
            else if (k >= Key.Pad0 && k <= Key.Pad9) n = "Keypad" + n.Substring(3);
            else if (k >= Key.PadDivide && k <= Key.PadPeriod) n = "Keypad" + n.Substring(3);
            // A Key whose adjusted name is not a KeyCode name gets no codes, so it never reads as
            // held or pressed and is never offered while listening; the real InControl reads keys
            // through its own key table rather than by name.
            return Enum.TryParse(n, out KeyCode code) ? new[] { code } : new KeyCode[0];
        }
    }
}

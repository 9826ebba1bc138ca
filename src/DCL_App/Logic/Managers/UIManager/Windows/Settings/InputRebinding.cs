using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using InControl;
using UnityEngine;

namespace TalneRex.InputSystem
{
    // The modifier names shown before and after a key's name on the rebinding buttons.
    public static class InputAction
    {
        public static string[] prefixModifierNames = new string[0];
        public static string[] suffixModifierNames = new string[0];
    }

    // How a keyboard rebinding listens: keys only, one new binding added per listen.
    public static class RebindListenOptions
    {
        public static BindingListenOptions IncludeKeyboard => new BindingListenOptions
        {
            IncludeKeys = true,
            IncludeControllers = false,
            IncludeMouseButtons = false,
            RejectRedundantBindings = true,
            Platform = ListenPlatform.Keyboard
        };
    }

    // All the actions of the running Controls, and their bindings as one JSON text (one entry per action set).
    public class InputMaster
    {
        static readonly InputMaster _inst = new InputMaster();
        public static InputMaster Inst => _inst;

        public string[] prefixKeyNames = { "Shift", "Alt", "Ctrl", "Cmd" };
        public string[] suffixKeyNames = new string[0];

        public IEnumerable<PlayerAction> GetAllActions() =>
            Controls.Inst != null ? Controls.Inst.AllActions() : Enumerable.Empty<PlayerAction>();

        public string SaveToJsonString()
        {
            var sets = new Dictionary<string, string>();
            if (Controls.Inst != null)
                foreach (PlayerActionSet set in Controls.Inst.ActionSets())
                    sets[set.GetType().Name] = set.Save();
            return JsonSerializer.Serialize(sets);
        }

        // An empty text leaves the bindings as they are, or resets them to the defaults when asked.
        public void LoadFromJsonString(string inJson, bool inDefaultsWhenEmpty)
        {
            if (string.IsNullOrEmpty(inJson))
            {
                if (inDefaultsWhenEmpty)
                    ResetToDefaultJsonString();
                return;
            }
            Dictionary<string, string> sets;
            try { sets = JsonSerializer.Deserialize<Dictionary<string, string>>(inJson); }
            catch (JsonException) { Debug.LogError("Controls settings are not valid: " + inJson); return; }
            if (Controls.Inst == null)
                return;
            foreach (PlayerActionSet set in Controls.Inst.ActionSets())
                if (sets.TryGetValue(set.GetType().Name, out string data))
                    set.Load(data);
        }

        public string ResetToDefaultJsonString()
        {
            foreach (PlayerAction action in GetAllActions())
                action.ResetBindings();
            if (Controls.Inst != null)
                Controls.Inst.LoadBindings();
            return SaveToJsonString();
        }
    }
}

namespace TalneRex.Manager.UI { }

namespace TalneRex.Manager
{
    // The pad layout the controls screen shows.
    public enum InputStyle
    {
        Xbox,
        PS4,
        PS5
    }

    // The input the rebinding menus work with: keyboard or controller, and the bindings by action name as last read.
    public class InputActionState
    {
        public enum InputStyle
        {
            Keyboard,
            Controller,
            NA
        }

        // The actions shown for a kind of input: those with a binding of that kind.
        public class PlayerActions
        {
            public List<string> SetupControls(int inControllerType)
            {
                InputDeviceClass kind = inControllerType == 0 ? InputDeviceClass.Keyboard : InputDeviceClass.Controller;
                return InputMaster().Where(a => a.Bindings.Any(b => b.DeviceClass == kind || (kind == InputDeviceClass.Keyboard && b.DeviceClass == InputDeviceClass.Mouse)))
                    .Select(a => a.Name).ToList();
            }
        }

        public static InputActionState _inputActionState = new InputActionState();
        public static InputStyle _currentInputStyle = InputStyle.Keyboard;

        public InputStyle _inputType = InputStyle.Keyboard;
        public bool _usingPlayerManager = true;
        public PlayerActions _PlayerActions = new PlayerActions();
        public readonly Dictionary<string, List<string>> _bindings = new Dictionary<string, List<string>>();

        static IEnumerable<PlayerAction> InputMaster() => TalneRex.InputSystem.InputMaster.Inst.GetAllActions();

        public void NotUsingPlayerManager() { _usingPlayerManager = false; }
        public void UsingPlayerManager() { _usingPlayerManager = true; }

        public void UpdateDictionary()
        {
            _bindings.Clear();
            foreach (PlayerAction action in InputMaster())
                _bindings[action.Name] = action.Bindings.Select(b => b.Name).ToList();
        }

        public void UpdateAllDevices() { UpdateDictionary(); }
        public void UpdateID_Device(int inPlayerID) { UpdateDictionary(); }
        public void ResetBinding(string inControlName) { _bindings.Remove(inControlName); }
        public void ApplyActionBindings(bool inRefreshAll) { if (inRefreshAll) UpdateDictionary(); }
    }

    // The application's own settings file: the pad layout chosen in the controls screen.
    public partial class SaveManager
    {
        public class AppSettingsData
        {
            public InputStyle _inputControlType;
        }

        public const string prefsInputControlType = "AppSettings_InputControlType";
        static SaveManager _instance;

        static SaveManager() { EngineLoop.AddReset(() => _instance = null); }

        public static SaveManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SaveManager();
                    _instance._appSettingsData._inputControlType = (InputStyle)PlayerPrefs.GetInt(prefsInputControlType, 0);
                }
                return _instance;
            }
        }

        public AppSettingsData _appSettingsData = new AppSettingsData();

        public void Save_Save(int inSlot)
        {
            PlayerPrefs.SetInt(prefsInputControlType, (int)_appSettingsData._inputControlType);
            PlayerPrefs.Save();
        }
    }
}

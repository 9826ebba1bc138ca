using System;
using System.Collections.Generic;
using System.Linq;
using InControl;
using TalneRex;
using UnityEngine;

public enum ControllerMappingStyle
{
    Xbox,
    Playstation
}

// The game's status as the input icons read it: the pause, and which controller style the icons show.
public class StatusManager : MonoBehaviour
{
    public static StatusManager Inst => SingletonManager.Get<StatusManager>();

    public ControllerMappingStyle MainControllerMapping;
    public bool _gamePaused => GameMain.Paused;
}

// One shared property block for the renderers whose material shows an input icon.
public class MaterialPropertyUtility
{
    public static readonly MaterialPropertyUtility Inst = new MaterialPropertyUtility();
    public readonly MaterialPropertyBlock MPB = new MaterialPropertyBlock();
}

public partial class InputIconManager
{
    public bool _available;
    public bool _hasFocus = true;

    public StatusManager _status => StatusManager.Inst;

    public void Awake()
    {
        if (_inputIcons == null)
            _inputIcons = new List<InputIcon>();
    }

    public void OnApplicationFocus(bool inFocus)
    {
        _hasFocus = inFocus;
    }
}

// The control actions whose input (in the running Controls) is bound to a key, a mouse button or a controller button.
public static class GameMainInputActions
{
    public static ControlAction[] GetActions(this GameMain inGameMain, Key inKey) =>
        ActionsBoundTo(b => b is KeyBindingSource k && k.Control.IncludeCount == 1 && k.Control.Get(0) == inKey);

    public static ControlAction[] GetActions(this GameMain inGameMain, Mouse inMouse) =>
        ActionsBoundTo(b => b is MouseBindingSource m && m.Control == inMouse);

    public static ControlAction[] GetActions(this GameMain inGameMain, InputControlType inControl) =>
        ActionsBoundTo(b => b is DeviceBindingSource d && d.Control == inControl);

    static ControlAction[] ActionsBoundTo(Func<BindingSource, bool> inMatch)
    {
        Controls controls = Controls.Inst;
        if (controls == null || !controls.initialized)
            return new ControlAction[0];
        return ((ControlAction[])Enum.GetValues(typeof(ControlAction)))
            .Where(a => a != ControlAction.None && controls.FindPlayerAction(a).Bindings.Any(inMatch)).ToArray();
    }
}

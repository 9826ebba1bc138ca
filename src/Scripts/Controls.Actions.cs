/*
 * InControl action sets, each of whose constructors makes named actions with default bindings.
 * Most bindings are keyboard or mouse, but the view sticks and the Inventory Back button are added
 * here too. The Controls part exposes the sets, records whether keyboard and mouse or a controller
 * was used last, and refreshes the input icons when that changes. It also lists every action
 * across the sets. The Pause and Inventory helpers read the general set and return false until
 * Controls has its sets.
 */
using System.Linq;
using InControl;
using UnityEngine;

// The action sets that Controls holds. Their keyboard and mouse bindings are made here; Controls.LoadBindings sets the gamepad ones.
public abstract class GameActionSet : PlayerActionSet
{
    /// <summary>
    /// Checks every action in the set, so a set with no actions, such as ClimbActions, always gives
    /// false.
    /// </summary>
    public bool AnyButtonWasPressed => Actions.Any(a => a.WasPressed);
    public bool AnyButtonIsPressed => Actions.Any(a => a.IsPressed);
    public bool AnyButtonWasReleased => Actions.Any(a => a.WasReleased);

    /// <summary>
    /// Each key given becomes a default binding; with no keys the action has none.
    /// </summary>
    protected PlayerAction Create(string inName, params Key[] inKeys)
    {
        PlayerAction action = CreatePlayerAction(inName);
        foreach (Key key in inKeys)
            action.AddDefaultBinding(key);
        return action;
    }

    protected PlayerAction Create(string inName, Mouse inMouse)
    {
        PlayerAction action = CreatePlayerAction(inName);
        action.AddDefaultBinding(inMouse);
        return action;
    }
}

// Two actions read as one axis: positive less negative.
public class AxisAction
{
    public readonly PlayerAction negative, positive;
    public AxisAction(PlayerAction inNegative, PlayerAction inPositive) { negative = inNegative; positive = inPositive; }
    /// <summary>
    /// For example, positive 1 with negative 0.3 gives 0.7, and both fully held give 0.
    /// </summary>
    public float Value => positive.Value - negative.Value;
}

public class UIActions : GameActionSet
{
    /// <summary>
    /// Keys repeat across sets: Escape is Cancel here, Pause in GeneralActions and Exit in
    /// PhotoModeActions.
    /// </summary>
    public readonly PlayerAction MoveLeft, MoveRight, MoveUp, MoveDown, Select, Cancel, ChangeWindowLeft, ChangeWindowRight, ShowUI, AnyButton;

    public UIActions()
    {
        MoveLeft = Create("UI Left", Key.LeftArrow);
        MoveRight = Create("UI Right", Key.RightArrow);
        MoveUp = Create("UI Up", Key.UpArrow);
        MoveDown = Create("UI Down", Key.DownArrow);
        Select = Create("UI Select", Key.Return);
        Cancel = Create("UI Cancel", Key.Escape);
        ChangeWindowLeft = Create("Previous Tab", Key.Q);
        ChangeWindowRight = Create("Next Tab", Key.E);
        ShowUI = Create("Show UI", Key.H);
        // Either Return or Space triggers it.
        AnyButton = Create("Any Button", Key.Return, Key.Space);
    }
}

public class ViewActions : GameActionSet
{
    public readonly PlayerAction LookLeft, LookRight, LookUp, LookDown;

    public ViewActions()
    {
        LookLeft = Create("Look Left", Mouse.NegativeX);
        LookRight = Create("Look Right", Mouse.PositiveX);
        LookUp = Create("Look Up", Mouse.PositiveY);
        LookDown = Create("Look Down", Mouse.NegativeY);
        // The right stick is added to the same four actions the mouse drives.
        LookLeft.AddDefaultBinding(InputControlType.RightStickLeft);
        LookRight.AddDefaultBinding(InputControlType.RightStickRight);
        LookUp.AddDefaultBinding(InputControlType.RightStickUp);
        LookDown.AddDefaultBinding(InputControlType.RightStickDown);
    }

    /// <summary>
    /// X is right minus left and Y is up minus down, so right held alone gives (1, 0).
    /// </summary>
    public Vector2 Axis => new Vector2(LookRight.Value - LookLeft.Value, LookUp.Value - LookDown.Value);
    /// <summary>
    /// Returns the same value as Axis.
    /// </summary>
    public Vector2 InputValue => Axis;
}

public class ClimbActions : GameActionSet
{
}

public class GeneralActions : GameActionSet
{
    public readonly PlayerAction Jump, Attack, Crouch, Interact, Throw, Sprint, Pause, Inventory;

    public GeneralActions()
    {
        Jump = Create("Jump", Key.Space);
        Attack = Create("Attack", Mouse.LeftButton);
        Crouch = Create("Crouch", Key.C);
        Interact = Create("Interact", Key.E);
        Throw = Create("Throw", Mouse.RightButton);
        Sprint = Create("Sprint", Key.LeftShift);
        Pause = Create("Pause", Key.Escape);
        Inventory = Create("Inventory", Key.Tab);
        // Also bound to the controller's Back button.
        Inventory.AddDefaultBinding(InputControlType.Back);
    }
}

public class SecondaryActions : GameActionSet
{
    public readonly PlayerAction Crouch, Attack, Throw, Activate, Boost, Take;

    public SecondaryActions()
    {
        Crouch = Create("Secondary Crouch", Key.LeftControl);
        Attack = Create("Secondary Attack", Key.F);
        Throw = Create("Secondary Throw", Key.G);
        Activate = Create("Activate", Key.R);
        Boost = Create("Boost", Key.LeftAlt);
        Take = Create("Take", Key.T);
    }
}

public class PhotoModeActions : GameActionSet
{
    public readonly PlayerAction MoveLeft, MoveRight, MoveForward, MoveBack, SpeedIncrease, ResetFOV, ResetValue, IncreaseSpeed, DecreaseSpeed, Collision, ResetAll, Exit, Snap;
    /// <summary>
    /// MoveX is right minus left, and MoveY is forward minus back.
    /// </summary>
    public readonly AxisAction MoveX, MoveY;

    public PhotoModeActions()
    {
        MoveLeft = Create("Photo Left", Key.A);
        MoveRight = Create("Photo Right", Key.D);
        MoveForward = Create("Photo Forward", Key.W);
        MoveBack = Create("Photo Back", Key.S);
        // SpeedIncrease is named Photo Rise and sits on Space, apart from IncreaseSpeed on the
        // keypad plus.
        SpeedIncrease = Create("Photo Rise", Key.Space);
        ResetFOV = Create("Reset FOV", Key.F);
        ResetValue = Create("Reset Value", Key.R);
        IncreaseSpeed = Create("Faster", Key.PadPlus);
        DecreaseSpeed = Create("Slower", Key.PadMinus);
        Collision = Create("Collision", Key.C);
        ResetAll = Create("Reset All", Key.Backspace);
        Exit = Create("Exit Photo Mode", Key.Escape);
        Snap = Create("Snap", Key.P);
        MoveX = new AxisAction(MoveLeft, MoveRight);
        MoveY = new AxisAction(MoveBack, MoveForward);
    }
}

// Which device the player used last; the input icons follow it.
public enum CurrentControlType
{
    Controller,
    KeyboardMouse
}

// Finds which device index a controller has.
public class PlatformService
{
    public bool GetIndexFromController(InputDevice inDevice, out int outIndex)
    {
        // IndexOf gives -1 for an unknown device, so the result is false with outIndex -1.
        outIndex = InputManager.Devices.IndexOf(inDevice);
        return outIndex >= 0;
    }
}

public partial class Controls
{
    public static Controls Instance => _inst;
    /// <summary>
    /// True once the UI set exists.
    /// </summary>
    public bool initialized => _uiAction != null;
    public bool _usingKeyboardMouse = true;
    public readonly PlatformService PlatformService = new PlatformService();

    public UIActions UI => _uiAction;
    public PhotoModeActions PhotoMode => _photoModeAction;
    /// <summary>
    /// Move and MoveInput both return the view set.
    /// </summary>
    public ViewActions Move => _viewAction;
    public ViewActions MoveInput => _viewAction;
    public InputDevice ActiveDevice => InputManager.ActiveDevice;

    public InputControl GetControl(InputControlType inControl) => ActiveDevice.GetControl(inControl);

    // The running Controls, or a new one with its default bindings when none runs yet.
    public static Controls CreateWithDefaultBindings()
    {
        // An already running Controls is returned unchanged, without new bindings.
        if (_inst != null)
            return _inst;
        Controls controls = new GameObject("Controls").AddComponent<Controls>();
        Object.DontDestroyOnLoad(controls.gameObject);
        // Drains the Init enumerator within this call, so the sets exist on return and Init's
        // yields do not wait a frame.
        var init = controls.Init();
        while (init.MoveNext()) { }
        return controls;
    }

    public void UseKeyboardMouse(int inIndex)
    {
        _usingKeyboardMouse = true;
        if (InputIconManager.Available)
            InputIconManager.Inst.RefreshKeyboardMouse();
    }

    public void UseController(int inIndex)
    {
        _usingKeyboardMouse = false;
        // Switches the controller type only when the index differs from the current one.
        if (inIndex != _controllerType)
            SetControllerType(false, inIndex);
        if (InputIconManager.Available)
            InputIconManager.Inst.RefreshController();
    }

    public System.Collections.Generic.IEnumerable<PlayerActionSet> ActionSets()
    {
        // Keeps this fixed order and skips sets that are not made yet.
        foreach (PlayerActionSet set in new PlayerActionSet[] { _uiAction, _viewAction, _climbAction, _generalAction, _secondaryAction, _photoModeAction })
            if (set != null)
                yield return set;
    }

    // Every action of every set, the sets in the order Controls holds them.
    public System.Collections.Generic.IEnumerable<PlayerAction> AllActions() => ActionSets().SelectMany(s => s.Actions);
}

namespace TalneRex.Input
{
    // The pause button of the running controls.
    public static class Pause
    {
        /// <summary>
        /// Guarded so it returns false before Controls exists or has its sets.
        /// </summary>
        public static bool Pressed => global::Controls.Inst != null && global::Controls.Inst.initialized && global::Controls.Inst.GeneralAction.Pause.WasPressed;
    }

    // The inventory button of the running controls.
    public static class Inventory
    {
        /// <summary>
        /// Same guard as Pause, reading the Inventory action instead.
        /// </summary>
        public static bool Pressed => global::Controls.Inst != null && global::Controls.Inst.initialized && global::Controls.Inst.GeneralAction.Inventory.WasPressed;
    }
}

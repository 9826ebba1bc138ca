/*
 * Builds the game's input action sets, gives each one its default gamepad bindings and answers
 * queries across them. Init creates the sets, applies the defaults, selects controller index zero,
 * publishes the instance and then loads the control settings from JSON into the input master.
 * Changing the controller type rebuilds and rebinds every set, and it raises a controller-changed
 * event except on first initialization. A device-connected listener registered in the constructor
 * reselects the controller when the stored index equals the number of active devices.
 */
using TalneRex;
using TalneRex.Manager;
using UnityEngine;

using InControl;
using TalneRex.Data;
using System.Collections;

public partial class Controls : AbstractGameManager
{
    #region PROPERTIES
    public UIActions UIAction => _uiAction;
    public ViewActions ViewAction => _viewAction;
    public ClimbActions ClimbAction => _climbAction;
    public GeneralActions GeneralAction => _generalAction;
    public SecondaryActions SecondaryAction => _secondaryAction;
    public PhotoModeActions PhotoModeAction => _photoModeAction;
    #endregion


    #region CLASS FIELDS

    public UIActions _uiAction;
    public ViewActions _viewAction;
    public ClimbActions _climbAction;
    public GeneralActions _generalAction;
    public SecondaryActions _secondaryAction;
    public PhotoModeActions _photoModeAction;
    
    #endregion


    #region INITIALIZE SINGLETON


    public static Controls _inst;
    public int _controllerType;

    public static bool Available => GameManager.Available && _inst.initialized;
    public static Controls Inst => _inst;

    public int ControllerType => _controllerType;

    // The keys bound to an action, by the action's name.
    public class KeyBinding
    {
        public System.Collections.Generic.List<KeyCode> Keys = new System.Collections.Generic.List<KeyCode>();
    }

    public System.Collections.Generic.Dictionary<string, KeyBinding> _keys = new System.Collections.Generic.Dictionary<string, KeyBinding>();

    /// <summary>
    /// Returns null, not an empty binding, when no entry exists for the name, so callers must check
    /// the result.
    /// </summary>
    public KeyBinding key(string inActionName)
    {
        return _keys.TryGetValue(inActionName, out KeyBinding binding) ? binding : null;
    }
    public bool AnyButtonWasPressed()
    {
        // The climb set is not consulted here or in the two checks below. The first set that
        // reports a press short-circuits the rest.
        return _uiAction.AnyButtonWasPressed
               || _viewAction.AnyButtonWasPressed
               || _secondaryAction.AnyButtonWasPressed
               || _generalAction.AnyButtonWasPressed
               || _photoModeAction.AnyButtonWasPressed;
    }
    
    public bool AnyButtonIsPressed()
    {
        return _uiAction.AnyButtonIsPressed
               || _viewAction.AnyButtonIsPressed
               || _secondaryAction.AnyButtonIsPressed
               || _generalAction.AnyButtonIsPressed
               || _photoModeAction.AnyButtonIsPressed;
    }
    
    public bool AnyButtonWasReleased()
    {
        return _uiAction.AnyButtonWasReleased
               || _viewAction.AnyButtonWasReleased
               || _secondaryAction.AnyButtonWasReleased
               || _generalAction.AnyButtonWasReleased
               || _photoModeAction.AnyButtonWasReleased;
    }
    
    public override IEnumerator Init()
    {
        _uiAction = new UIActions();
        _viewAction = new ViewActions();
        _climbAction = new ClimbActions();
        _generalAction = new GeneralActions();
        _secondaryAction = new SecondaryActions();
        _photoModeAction = new PhotoModeActions();

        // These bindings go on sets that SetControllerType replaces and rebinds on the very next
        // line.
        LoadBindings();
        SetControllerType(true, 0);
        

        _inst = this;
        // Runs last, after the defaults are bound and the instance is published.
        TalneRex.InputSystem.InputMaster.Inst.LoadFromJsonString(GameSettings.Instance.Controls, false);
        
        yield break;
    }

    #endregion
    
    public void LoadBindings()
    {
        // Several buttons are shared between sets, such as Action1 for UI select and for jump.
        // Each set holds its own binding, so which action responds depends on which set the caller
        // reads.
        SetControllerBinding(UIAction.MoveRight, new DeviceBindingSource(InputControlType.DPadRight));
        SetControllerBinding(UIAction.MoveLeft, new DeviceBindingSource(InputControlType.DPadLeft));
        SetControllerBinding(UIAction.MoveUp, new DeviceBindingSource(InputControlType.DPadUp));
        SetControllerBinding(UIAction.MoveDown, new DeviceBindingSource(InputControlType.DPadDown));
        SetControllerBinding(UIAction.Select, new DeviceBindingSource(InputControlType.Action1));
        SetControllerBinding(UIAction.Cancel, new DeviceBindingSource(InputControlType.Action2));
        
        SetControllerBinding(SecondaryAction.Crouch, new DeviceBindingSource(InputControlType.LeftStickButton));
        SetControllerBinding(SecondaryAction.Attack, new DeviceBindingSource(InputControlType.Action3));
        SetControllerBinding(SecondaryAction.Throw, new DeviceBindingSource(InputControlType.Action4));
        SetControllerBinding(SecondaryAction.Activate, new DeviceBindingSource(InputControlType.LeftTrigger));
        SetControllerBinding(SecondaryAction.Boost, new DeviceBindingSource(InputControlType.RightTrigger));
        
        SetControllerBinding(GeneralAction.Jump, new DeviceBindingSource(InputControlType.Action1));
        SetControllerBinding(GeneralAction.Attack, new DeviceBindingSource(InputControlType.Action2));
        SetControllerBinding(GeneralAction.Crouch, new DeviceBindingSource(InputControlType.Action3));
        SetControllerBinding(GeneralAction.Interact, new DeviceBindingSource(InputControlType.Action4));
        SetControllerBinding(GeneralAction.Throw, new DeviceBindingSource(InputControlType.LeftTrigger));
        SetControllerBinding(GeneralAction.Sprint, new DeviceBindingSource(InputControlType.LeftStickButton));
        SetControllerBinding(GeneralAction.Pause, new DeviceBindingSource(InputControlType.Command));
    }
    public void SetControllerBinding(PlayerAction inPlayerAction, BindingSource inBindingSource, int controllerIndex = 0)
    {
        // Clearing first means each call leaves the action with the one controller binding given
        // here. A second call on the same action replaces the first.
        inPlayerAction.ClearControllerBindings();
        inPlayerAction.AddBinding(inBindingSource);
    }
    
    public void SetControllerType(bool inFirstInit, int inIndex)
    {
        _controllerType = inIndex;
        
        // New instances replace the old sets, so a PlayerAction reference that a caller kept from
        // before belongs to a set the properties no longer return.
        _uiAction = new UIActions();
        _viewAction = new ViewActions();
        _climbAction = new ClimbActions();
        _generalAction = new GeneralActions();
        _secondaryAction = new SecondaryActions();
        _photoModeAction = new PhotoModeActions();
        LoadBindings();
        
        // Init passes true, so no change event is raised during startup.
        if(!inFirstInit)
            GameManager.Events.GetEvent(EEvents.ControllerInputChanged).Call(InputManager.ActiveDevice);
    }

    public PlayerAction FindPlayerAction(ControlAction inControlAction)
    {
        // Map has no action of its own. Like any unlisted value, it returns the UI set's
        // any-button action.
        switch (inControlAction)
        {
            case ControlAction.UI:
                return _uiAction.AnyButton;
            case ControlAction.Secondary:
                return _secondaryAction.Take;
            case ControlAction.General:
                return _generalAction.Interact;
            case ControlAction.Map:
                break;
            case ControlAction.PhotoMode:
                return _photoModeAction.Snap;
            default:
                return _uiAction.AnyButton;
        }
        
        return _uiAction.AnyButton;
}
    #region CONSTRUCTOR
    public Controls()
    {
        GameManager.Events.GetEvent(EEvents.DeviceConnected).AddListener((data) =>
        {
            // Example: with two active devices and a stored index of 2, the index becomes 1, the
            // last valid position in the list. The change event is raised here because
            // SetControllerType is told this is a first init.
            if (_controllerType == InputManager.ActiveDevicesList.Count)
            {
                SetControllerType(true, InputManager.ActiveDevicesList.Count - 1);
                GameManager.Events.GetEvent(EEvents.ControllerInputChanged).Call(InputManager.ActiveDevice);
            }
        });

    }
    #endregion
}

/*
 * Draws the HUD's row of button prompts. Gameplay code switches the public ActionPrompt entries
 * through Active, and Update rebuilds the row when _needUpdatePrompt is set or the
 * PullSwitchAttack timer asks for it. A rebuild hides every icon, then walks the active prompts in
 * a fixed order. For each one, AddActionPromptIcon reuses or creates an icon whose sprite
 * GetInputIcon finds for the last input device. Icons taken in a rebuild are gathered in _recycle
 * and moved to the front of _actionPrompts, leaving unused ones hidden behind them for later
 * reuse.
 */
using System.Collections.Generic;
using System.Text;
using TalneRex.UI;
using UnityEngine;
using UnityEngine.UI;

public partial class ActionPromptHUD : UIWindow
{
    #region Constants

    public const int ClimbPromptTestFrame = 1;

    public const string NoInteractInCombat = "LID_InCombat";

    public const string NoInteractInInventory = "LID_InInventory";

    public const string NoInteractNeedItem = "LID_NeedItem";

    public const string NoInteractInventoryFull = "LID_NoSpace";

    public const string NoInteractOpened = "Opened";

    // Whether an interactable's CanInteract answer is nothing to do (null) or one of the reasons not to interact.
    public static bool IsNoInteract(string inCanInteract)
    {
        return inCanInteract == null || inCanInteract == NoInteractInCombat || inCanInteract == NoInteractInInventory || inCanInteract == NoInteractNeedItem
            || inCanInteract == NoInteractInventoryFull || inCanInteract == NoInteractOpened;
    }

    #endregion

    #region Enums/Classes/Structs

    /// <summary>
    /// Per-prompt state with optional delays: enableTime holds off Show after activation, and
    /// disableTime keeps Show on after deactivation, both counted down by UpdateTimer.
    /// </summary>
    [System.Serializable]
    public class ActionPrompt
    {
        public string name;
        
        public TalneRex.ControlAction controlAction;
        
        public TalneRex.ControlAction controlAction2;
        
        public float enableTime;
        
        public float _curEnableTime;
        
        public float disableTime;

        public float _curDisableTime;

        public bool _active;

        public bool _show;

        public bool Active
        {
            get { return _active; }
            // Turning off cancels any pending enable countdown and, only if it was on, starts the
            // disable countdown; turning on cancels any disable countdown and, only if it was off,
            // starts the enable countdown.
            set
            {
                if (value == false)
                {
                    if (enableTime > 0)
                    {
                        _curEnableTime = 0;
                        _show = false;
                    }
                    if (disableTime > 0 && _active)
                        _curDisableTime = disableTime;
                }
                else
                {
                    if (disableTime > 0)
                    {
                        _curDisableTime = 0;
                        _show = enableTime <= 0;
                    }
                    if (enableTime > 0 && !_active)
                        _curEnableTime = enableTime;
                }

                _active = value;
            }
        }

        public bool Show
        {
            get { return _show; }
        }

        /// <summary>
        /// Advances the running countdown and tells whether the row must be redrawn. The enable
        /// countdown returns true on the frame it reaches zero; the disable countdown returns true
        /// each frame it is still running and false on the frame it ends. With disableTime 0.5 and
        /// 0.2 s frames it goes 0.3, 0.1, -0.1, returning true, true, false.
        /// </summary>
        public bool UpdateTimer(float inDeltaTime)
        {
            if (_active)
            {
                if (enableTime > 0)
                {
                    if (_curEnableTime > 0)
                    {
                        _curEnableTime -= inDeltaTime;
                        _show = _curEnableTime <= 0;
                        return _curEnableTime <= 0;
                    }
                }
            }
            else
            {
                if (disableTime > 0)
                {
                    if (_curDisableTime > 0)
                    {
                        _curDisableTime -= inDeltaTime;
                        _show = _curDisableTime > 0;
                        return _curDisableTime > 0;
                    }
                }
            }

            return false;
        }
    }
    
    #endregion 

    
    [Tooltip("The specific interact prompt icon")]
    public ActionPromptIcon interactPromptIcon;
    [Tooltip("The specific hold on prompt icon")]
    public ActionPromptIcon holdOnPromptIcon;
    [Tooltip("The specific range attack prompt icon")]
    public ActionPromptIcon rangeAttackPromptIcon;
    [Tooltip("Action prompt icon prefab")]
    public ActionPromptIcon actionPrompIconPrefab;
    [Tooltip("The RectTransform we want to put all other action prompt icon under")]
    public RectTransform actionIconContent;

    public ActionPrompt RangeAttack;
    public ActionPrompt HoldOn;
    public ActionPrompt HoldOnNoTap;
    public ActionPrompt Release;
    public ActionPrompt Cancel;
    public ActionPrompt ClimbJumpBack;
    public ActionPrompt SailClothDrop;
    public ActionPrompt PullSwitchAttack;
    public ActionPrompt Engage;
    public ActionPrompt Stand;
    public ActionPrompt Interact;
    public ActionPrompt SailCloth;
    public ActionPrompt ClimbJump;
    public ActionPrompt Climb;
    public ActionPrompt UnEquip;
    public ActionPrompt Swim;
    /// <summary>
    /// When true, the next UpdatePrompt rebuilds even without inForceUpdate; each rebuild clears
    /// it.
    /// </summary>
    public bool _needUpdatePrompt;

    /// <summary>
    /// Every icon ever created, with those used in the latest rebuild first.
    /// </summary>
    public List<ActionPromptIcon> _actionPrompts = new List<ActionPromptIcon>(8);
    /// <summary>
    /// Icons taken during the current rebuild, in the order the prompts were added; UpdatePrompt
    /// empties it at its start and end.
    /// </summary>
    public List<ActionPromptIcon> _recycle = new List<ActionPromptIcon>(8);

    
    /// <summary>
    /// Only PullSwitchAttack is reset; the other prompts keep their state.
    /// </summary>
    public void ResetNotPrimaryActives()
    {
        PullSwitchAttack.Active = false;
    }
    
    // The HUD's frame: the prompts are drawn again when they changed.
    public void Update()
    {
        UpdatePrompt(false);
    }

    /// <summary>
    /// Without inForceUpdate or the flag, only the PullSwitchAttack timer runs.
    /// </summary>
    public void UpdatePrompt(bool inForceUpdate)
    {
        _recycle.Clear();
        if (PullSwitchAttack.UpdateTimer(Time.deltaTime))
            _needUpdatePrompt = true;
        
        if (inForceUpdate || _needUpdatePrompt)
        {
            // Hiding every icon and dropping its raycast target first leaves only the icons taken
            // below visible and clickable.
            foreach (var actionPromptIcon in _actionPrompts)
            {
                actionPromptIcon.stopImage.raycastTarget = false;
                actionPromptIcon.gameObject.SetActive(false);
            }

            if (RangeAttack.Active)
            {
                var icon = AddActionPromptIcon(RangeAttack.controlAction, RangeAttack.name);

                var tween = icon.GetComponent<UIOnEnableTweening>();
                ActionPromptIcon primaryIcon;
                // MoveLeft plays only when the front icon is not the first one taken this pass and
                // still reads the localized ramming text; otherwise the default tween plays.
                // _recycle[0] exists because AddActionPromptIcon has just added to it.
                if (_actionPrompts.Count == 0 || (primaryIcon = _actionPrompts[0]) == _recycle[0] || primaryIcon.text.text != Localization.Get("LID_RAMMING")
                    || primaryIcon.text.text == Localization.Get("LID_GATHERING"))
                    tween.Play();
                else
                {
                    tween.Play("RightMove", "MoveLeft");
                }
            }
            
            if (HoldOn.Active)
            {
                var icon = AddActionPromptIcon(HoldOn.controlAction, HoldOn.name);
                var tween = icon.GetComponent<UIOnEnableTweening>();
                ActionPromptIcon primaryIcon;
                if (_actionPrompts.Count == 0 || (primaryIcon = _actionPrompts[0]) == _recycle[0] || primaryIcon.text.text != Localization.Get("LID_RAMMING"))
                    tween.Play();
                else
                {
                    tween.Play("RightMove", "MoveLeft");
                }
            }
            
            if (HoldOnNoTap.Active)
            {
                var icon = AddActionPromptIcon(HoldOnNoTap.controlAction, HoldOnNoTap.name);
                var tween = icon.GetComponent<UIOnEnableTweening>();
                tween.Play();
            }

            if (Release.Active)
            {
                var icon = AddActionPromptIcon(Release.controlAction, Release.name);
                var tween = icon.GetComponent<UIOnEnableTweening>();
                tween.Play();
            }

            if (Cancel.Active)
            {
                var icon = AddActionPromptIcon(Cancel.controlAction, Cancel.name);
                var tween = icon.GetComponent<UIOnEnableTweening>();
                tween.Play();
            }

            if (ClimbJumpBack.Active)
            {
                var icon = AddActionPromptIcon(ClimbJumpBack.controlAction, ClimbJumpBack.name);
                var tween = icon.GetComponent<UIOnEnableTweening>();
                tween.Play();
            }

            if (SailClothDrop.Active)
            {
                var icon = AddActionPromptIcon(SailClothDrop.controlAction, SailClothDrop.name);
                var tween = icon.GetComponent<UIOnEnableTweening>();
                tween.Play();
            }

            // PullSwitchAttack also needs Show, so its enable and disable delays take effect only
            // here.
            if (PullSwitchAttack.Active && PullSwitchAttack.Show)
            {
                var icon = AddActionPromptIcon(PullSwitchAttack.controlAction, PullSwitchAttack.name);
                var tween = icon.GetComponent<UIOnEnableTweening>();
                tween.Play();
            }

            if (Engage.Active && !UI_Radial.IsActive)
            {
                var icon = AddActionPromptIcon(Engage.controlAction, Engage.name);
                var tween = icon.GetComponent<UIOnEnableTweening>();
                tween.Play();
            }

            if (Stand.Active)
            {
                var icon = AddActionPromptIcon(Stand.controlAction, Stand.name);
                var tween = icon.GetComponent<UIOnEnableTweening>();
                tween.Play();
            }

            if (Interact.Active)
            {
                var icon = AddActionPromptIcon(Interact.controlAction, Interact.name);
                
                var tween = icon.GetComponent<UIOnEnableTweening>();
                ActionPromptIcon firstIcon;
                ActionPromptIcon primaryIcon;
                // Interact applies the same test to the second icon too: MoveLeft needs both front
                // icons to differ from the first two taken this pass and to read the ramming text.
                if (_actionPrompts.Count == 0
                    || (firstIcon = _actionPrompts[0])== _recycle[0]
                    || firstIcon.text.text != Localization.Get("LID_RAMMING") 
                    || firstIcon.text.text == Localization.Get("LID_GATHERING")
                    || _actionPrompts.Count > 1 && ((primaryIcon = _actionPrompts[1]) == (_recycle.Count > 1 ? _recycle[1] : null) 
                                                    || primaryIcon.text.text != Localization.Get("LID_RAMMING"))
                    || _actionPrompts.Count > 1 && ((primaryIcon = _actionPrompts[1]) == (_recycle.Count > 1 ? _recycle[1] : null) 
                                                    || primaryIcon.text.text == Localization.Get("LID_GATHERING")))
                    tween.Play();
                else
                {
                    tween.Play("RightMove", "MoveLeft");
                }
            }

            if (SailCloth.Active)
            {
                var icon = AddActionPromptIcon(SailCloth.controlAction, SailCloth.name);
                var tween = icon.GetComponent<UIOnEnableTweening>();
                tween.Play();
            }

            if (ClimbJump.Active)
            {
                var icon = AddActionPromptIcon(ClimbJump.controlAction, ClimbJump.name);
                var tween = icon.GetComponent<UIOnEnableTweening>();
                tween.Play();
            }

            if (Climb.Active)
            {
                var icon = AddActionPromptIcon(Climb.controlAction, Climb.name);
                var tween = icon.GetComponent<UIOnEnableTweening>();
                tween.Play();
            }
            
            if (UnEquip.Active)
            {
                var icon = AddActionPromptIcon(UnEquip.controlAction, UnEquip.name);
                var tween = icon.GetComponent<UIOnEnableTweening>();
                tween.Play();
            }

            // Each icon taken starts from a neighbour's anchored position, the next icon's for the
            // front one and the previous icon's otherwise, or zero when the row holds a single
            // icon; indices are those before the reorder below.
            foreach (var actionPromptIcon in _recycle)
            {
                if (_actionPrompts.Count <= 1)
                {
                    actionPromptIcon.CacheRectForm.anchoredPosition = Vector2.zero;
                }
                else
                {
                    int index = _actionPrompts.IndexOf(actionPromptIcon);

                    if (index == 0)
                    {
                        actionPromptIcon.CacheRectForm.anchoredPosition = _actionPrompts[index + 1].CacheRectForm.anchoredPosition;
                    }
                    else
                    {
                        actionPromptIcon.CacheRectForm.anchoredPosition = _actionPrompts[index - 1].CacheRectForm.anchoredPosition;
                    }
                }   
            }
            // Icons taken this pass move to the front in the order taken.
            _actionPrompts.RemoveAll(_recycle.Contains);
            _actionPrompts.InsertRange(0,_recycle);
            _recycle.Clear();
            _needUpdatePrompt = false;
        }
    }
    
    
    /// <summary>
    /// Finds the sprite for a control action by substring match on the keys of inputIcons, based on
    /// the last device class; returns null when nothing matches.
    /// </summary>
    public Sprite GetInputIcon(TalneRex.ControlAction inControlAction)
    {
        string icon = "";
        var lastDeviceUsed = InputIconManager.Inst.Controls.GetLastDeviceClass();
        
        TalneRex.Dict<string, Sprite> iconDict;
        TalneRex.Dict<string, Sprite>.pair keyvalue;
        
        switch (lastDeviceUsed)
        {
            case InControl.InputDeviceClass.Keyboard:
                // For keyboard, the action's index string is cut at its first '>' and the '>' put
                // back, and the first key containing that text wins.
                icon = InputIconManager.Inst.ControlActionToInd(inControlAction).Split('>')[0] + ">";
                iconDict = InputIconManager.Inst.inputIcons;

                if (iconDict.TryGetFirst(inFirst => inFirst.Contains(icon), out keyvalue))
                {
                    return iconDict[keyvalue];
                }
                break;
            default:
                var bindings = InputIconManager.Inst.Controls.FindPlayerAction(inControlAction).Bindings;
                int bindingsCount = bindings.Count;
                // Other devices walk the bindings from last to first and use the first device or
                // mouse binding whose key is found.
                for (int i = bindingsCount - 1; i >= 0 ; i--)
                {
                    var pc = bindings[i];
                    if (pc.BindingSourceType != InControl.BindingSourceType.DeviceBindingSource && pc.BindingSourceType != InControl.BindingSourceType.MouseBindingSource)
                        continue;
                    var controlName = pc.BindingSourceType == InControl.BindingSourceType.DeviceBindingSource
                        ? ((InControl.DeviceBindingSource) pc).Control.ToString() + "_"
                        : ((InControl.MouseBindingSource) pc).Control.ToString() + "_";

                    var deviceName = lastDeviceUsed.ToString() + "_";

                    if (lastDeviceUsed != InControl.InputDeviceClass.Keyboard)
                    {
                        deviceName += InControl.InputManager.ActiveDevice.Name + "_";
                    }
                    
                    // The key is device class, device name and control name, each followed by an
                    // underscore, then '<': control Action1 on a Controller device named Pad gives
                    // "Controller_Pad_Action1_<".
                    StringBuilder iconBuilder = new StringBuilder(deviceName, deviceName.Length + controlName.Length);
                    iconBuilder.Append(controlName);
                    iconBuilder.Append('<');
                        
                    icon = iconBuilder.ToString();
                    iconDict = InputIconManager.Inst.inputIcons;

                    if (iconDict.TryGetFirst(inFirst => inFirst.Contains(icon), out keyvalue))
                    {
                        return iconDict[keyvalue];
                    }
                }
                break;
        }
        return null;
    }

    /// <summary>
    /// Skips icons already taken this rebuild, so two prompts sharing an input sprite get separate
    /// icons.
    /// </summary>
    public ActionPromptIcon FindActionPromptIcon(Sprite inSprite)
    {
        for (int i = 0; i < _actionPrompts.Count; i++)
        {
            var actionPrompt = _actionPrompts[i];
            if (actionPrompt.image.sprite == inSprite &&
                _recycle.Contains(actionPrompt) == false)
            {
                return actionPrompt;
            }
        }

        return null;
    }

    /// <summary>
    /// Reuses a free icon with the same sprite unless inForceInstantiate is set, else instantiates
    /// the prefab under actionIconContent. Either way the icon joins _recycle, gets the localized
    /// name and is shown and raycast-targetable; only new icons need the sprite assigned.
    /// </summary>
    public ActionPromptIcon AddActionPromptIcon(TalneRex.ControlAction inControlAction, string inName, bool inForceInstantiate = false)
    {
        var inSprite = GetInputIcon(inControlAction);
        ActionPromptIcon actionPrompt = null;
        if (inForceInstantiate == false)
            actionPrompt = FindActionPromptIcon(inSprite);
        if (actionPrompt == null)
        {
            actionPrompt = Instantiate(actionPrompIconPrefab.gameObject, actionIconContent)
                .GetComponent<ActionPromptIcon>();
            actionPrompt.image.sprite = inSprite;
            _actionPrompts.Add(actionPrompt);
            _recycle.Add(actionPrompt);
        }
        else
        {
            _recycle.Add(actionPrompt);
        }
        actionPrompt.text.text = Localization.Get(inName);
        actionPrompt.gameObject.SetActive(true);
        actionPrompt.stopImage.raycastTarget = true;
        return actionPrompt;
    }
}

// The radial hot swap menu is the one that hides the engage prompt while it is open.
public static class UI_Radial
{
    public static bool IsActive => UIManager.Instance != null && UIManager.Instance.HotSwapMenu != null && UIManager.Instance.HotSwapMenu.IsOpen;
}

/*
 * Keeps on-screen input prompts (a Renderer, a UI Image, or both) showing the icon of whichever
 * key, mouse button or controller input is bound to their ControlAction. It also switches the
 * active input device when one of those inputs is pressed. RefreshController and
 * RefreshKeyboardMouse record the current control type and notify subscribers. They then resolve
 * each registered prompt by asking GameMain.Inst which actions each configured icon's input
 * triggers. Update watches the same bindings while the game is focused and unpaused and hands any
 * device change to Controls.
 */
using Facepunch.Steamworks;
using InControl;
using TalneRex;
using TalneRex.Data;
using TalneRex.Manager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class InputIconManager : AbstractGameManager
{
    [Serializable]
    public class KeyIcon
    {
        public Key key;
        public Sprite sprite;
    }

    [Serializable]
    public class MouseIcon
    {
        public Mouse mouse;
        public Sprite sprite;
    }

    [Serializable]
    public class ControlIcon
    {
        public InputControlType control;
        [Tooltip("Default sprite for this control. Usually is neutral or xbox")]
        public Sprite sprite;
        [Tooltip("PS controller sprite for this control.")]
        public Sprite psSprite;

        /// <summary>
        /// Returns psSprite when the main controller mapping is PlayStation style and sprite
        /// otherwise, checking the mapping fresh on every read.
        /// </summary>
        public Sprite PlatformSprite
        {
            get
            {
                if (StatusManager.Inst.MainControllerMapping == ControllerMappingStyle.Playstation)
                {
                    return psSprite;
                }

                return sprite;
            }
        }
    }

    public class InputIcon
    {
        public ControlAction controlAction;
        public Renderer targetRenderer;
        public Image targetImage;
        public bool enableKeyboardMouse;
        public bool enableController;
    }

    public KeyIcon[] keyIcons;
    public MouseIcon[] mouseIcons;
    public ControlIcon[] controlIcons;

    /// <summary>
    /// Adding a handler also calls it once at once, whatever the current control type, so a new
    /// subscriber sets up its prompts without waiting for the next refresh. Removing a handler does
    /// not call it.
    /// </summary>
    public event Action onRefreshController
    {
        add
        {
            _onRefreshController += value;
            value();
        }
        remove
        {
            _onRefreshController -= value;
        }
    }
    private Action _onRefreshController;

    public event Action onRefreshKeyboardMouse
    {
        add
        {
            _onRefreshKeyboardMouse += value;
            value();
        }
        remove
        {
            _onRefreshKeyboardMouse -= value;
        }
    }
    private Action _onRefreshKeyboardMouse;

    public List<InputIcon> _inputIcons;
    public CurrentControlType _currentControlType;

    public CurrentControlType CurrentControlType
    {
        get { return _currentControlType; }
    }

    public static InputIconManager _inst;

    public static bool Available
    {
        get
        {
            return _inst != null && _inst._available;
        }
    }

    public static InputIconManager Inst
    {
        get { return _inst; }
    }

    public InputIcon AddInputIcon(ControlAction inControlAction, Renderer inTargetRenderer, Image inTargetImage, bool inEnableKeyboardMouse = true, bool inEnableController = true)
    {
        InputIcon res = new InputIcon();
        res.controlAction = inControlAction;
        res.targetRenderer = inTargetRenderer;
        res.targetImage = inTargetImage;
        res.enableKeyboardMouse = inEnableKeyboardMouse;
        res.enableController = inEnableController;

        _inputIcons.Add(res);

        return res;
    }

    public void RemoveInputIcon(InputIcon inInputIcon)
    {
        _inputIcons.Remove(inInputIcon);
    }

    public Controls _controls;

    /// <summary>
    /// Available stays false and Controls stays null for one frame after Init starts, so
    /// UseController and UseKeyboardMouse need Init to have resumed first.
    /// </summary>
    public override IEnumerator Init()
    {
        _inst = this;
        yield return null;

        _inst._available = true;
        _controls = Controls.CreateWithDefaultBindings();
    }

    public void RefreshController()
    {
        _currentControlType = CurrentControlType.Controller;
        _onRefreshController?.Invoke();

        foreach (InputIcon ii in _inputIcons)
        {
            // Prompts with controller icons disabled, or with no action, keep whatever they were
            // showing.
            if (!ii.enableController || ii.controlAction == ControlAction.None)
            {
                continue;
            }

            ControlIcon ci = GetControlIcon(ii.controlAction);

            if (ci == null) continue;

            if (ii.targetRenderer != null)
            {
                // Reading the renderer's own block into the shared MaterialPropertyBlock first
                // keeps that renderer's other overrides, instead of carrying over values from the
                // previous prompt.
                ii.targetRenderer.GetPropertyBlock(MaterialPropertyUtility.Inst.MPB);
                MaterialPropertyUtility.Inst.MPB.SetInt("_UIMask", 1);
                MaterialPropertyUtility.Inst.MPB.SetTexture("_UITex", ci.PlatformSprite.texture);
                ii.targetRenderer.SetPropertyBlock(MaterialPropertyUtility.Inst.MPB);
            }

            if (ii.targetImage != null)
            {
                ii.targetImage.sprite = ci.PlatformSprite;
            }
        }
    }

    public void RefreshKeyboardMouse()
    {
        _currentControlType = CurrentControlType.KeyboardMouse;
        _onRefreshKeyboardMouse?.Invoke();

        foreach (InputIcon ii in _inputIcons)
        {
            if (!ii.enableKeyboardMouse)
            {
                continue;
            }

            KeyIcon ki;
            MouseIcon mi;

            // A false result means the action has no bound key or mouse icon, so the prompt keeps
            // its sprite. When the result is true, exactly one of ki and mi is set, with the key
            // taking priority.
            if (!GetKeyboardMouseIcon(ii.controlAction, out ki, out mi)) continue;

            if (ii.targetRenderer != null)
            {
                ii.targetRenderer.GetPropertyBlock(MaterialPropertyUtility.Inst.MPB);
                MaterialPropertyUtility.Inst.MPB.SetInt("_UIMask", 1);
                MaterialPropertyUtility.Inst.MPB.SetTexture("_UITex", ki != null ? ki.sprite.texture : mi.sprite.texture);
                ii.targetRenderer.SetPropertyBlock(MaterialPropertyUtility.Inst.MPB);
            }

            if (ii.targetImage != null)
            {
                ii.targetImage.sprite = ki != null ? ki.sprite : mi.sprite;
            }
        }
    }

    /// <summary>
    /// Searches key icons before mouse icons and returns the first whose input triggers
    /// inControlAction, so an action bound to both a key and a mouse button reports the key.
    /// </summary>
    public bool GetKeyboardMouseIcon(ControlAction inControlAction, out KeyIcon outKeyIcon, out MouseIcon outMouseIcon)
    {
        foreach (KeyIcon ki in keyIcons)
        {
            ControlAction[] kac = GameMain.Inst.GetActions((Key)Enum.Parse(typeof(Key), ki.key.ToString()));

            // Array.Find yields the matching action or the default value, and any result other
            // than ControlAction.None counts as a match.
            if (Array.Find(kac, o => o == inControlAction) != ControlAction.None)
            {
                outKeyIcon = ki;
                outMouseIcon = null;
                return true;
            }
        }

        foreach (MouseIcon mi in mouseIcons)
        {
            ControlAction[] kac = GameMain.Inst.GetActions((Mouse)Enum.Parse(typeof(Mouse), mi.mouse.ToString()));

            if (Array.Find(kac, o => o == inControlAction) != ControlAction.None)
            {
                outKeyIcon = null;
                outMouseIcon = mi;
                return true;
            }
        }

        outKeyIcon = null;
        outMouseIcon = null;

        return false;
    }

    /// <summary>
    /// Returns the first controller icon whose input triggers inControlAction, or null when none
    /// does.
    /// </summary>
    public ControlIcon GetControlIcon(ControlAction inControlAction)
    {
        foreach (ControlIcon ci in controlIcons)
        {
            ControlAction[] ca = GameMain.Inst.GetActions((InputControlType)Enum.Parse(typeof(InputControlType), ci.control.ToString()));

            if (Array.Find(ca, o => o == inControlAction) != ControlAction.None)
            {
                return ci;
            }
        }

        return null;
    }

    public void UseKeyboardMouse(int index)
    {
        Controls.UseKeyboardMouse(index);
    }

    public void UseController(int index)
    {
        Controls.UseController(index);
    }

    public Controls Controls => _controls;

    public void Update()
    {
        // Checks prompts in list order and stops at the first switch, so at most one device change
        // happens per frame.
        if (_hasFocus == true && !(_status != null && _status._gamePaused == true))
        {
            foreach (InputIcon ii in _inputIcons)
            {
                if (ii.controlAction == ControlAction.None)
                {
                    continue;
                }

                ControlIcon ci = GetControlIcon(ii.controlAction);
                PlatformService platformService = Controls.PlatformService as PlatformService;

                // Only a press this frame switches to the controller, using the index the platform
                // service reports for the active device.
                if (ci != null && ii.enableController && Controls.GetControl((InputControlType)Enum.Parse(typeof(InputControlType), ci.control.ToString())).WasPressed)
                {
                    platformService.GetIndexFromController(Controls.ActiveDevice, out int index);
                    UseController(index);
                    break;
                }

                KeyIcon ki;
                MouseIcon mi;

                if (ii.enableKeyboardMouse && GetKeyboardMouseIcon(ii.controlAction, out ki, out mi))
                {
                    // Keys are checked through KeyCode by name, while mouse icons pass the Mouse
                    // value as Unity's button number (0 left, 1 right, 2 middle).
                    if (ki != null)
                    {
                        // Enum.Parse throws if a Key name has no KeyCode member with the same
                        // name.
                        if (UnityEngine.Input.GetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), ki.key.ToString())))
                        {
                            UseKeyboardMouse(0);
                            break;
                        }
                    }
                    else if (mi != null && UnityEngine.Input.GetMouseButtonDown((int)mi.mouse))
                    {
                        UseKeyboardMouse(0);
                        break;
                    }
                }
            }
        }
    }
}

/*
 * Builds and drives one row of the controls-rebinding menu for a single InControl PlayerAction.
 * SetAction creates up to maxRebindButtons child buttons, one per binding slot, and RefreshAction
 * writes the row label and refreshes them. When a button starts a rebind, AddBinding hooks this
 * row's OnBindingFound, OnBindingAdded and OnBindingRejected into the action's ListenOptions and
 * asks the parent KeyboardControlsMenu to start listening. When input arrives, the callbacks clear
 * the menu's waiting state and unhook themselves. They then run coroutines that wait a frame, or
 * for the prompt to close, before reapplying bindings through the menu's shared InputActionState
 * and marking preferences for saving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InControl;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TalneRex.Data;
using TalneRex.Manager;
using TalneRex.InputSystem;

namespace TalneRex.UI
{
    public class RebindableAction : MonoBehaviour
    {
        #region Properties
        public RectTransform rect;

        public GameObject bindNewButton;
        /// <summary>
        /// Turned on by AddBinding 0.11 seconds after the menu starts waiting for input.
        /// </summary>
        public GameObject newBindingMessage;
        public int maxRebindButtons = 3; // how many rebind button can we have.

        /// <summary>
        /// Parent menu that holds the shared input state, the duplicate rules and the listen
        /// platform; SetAction looks it up in the parents when it is left unassigned.
        /// </summary>
        public KeyboardControlsMenu _keyboardControlsMenu;
        public Text actionNameText;
        public RebindableActionButton rebindableActionButtonSource;
        public RectTransform rebindableActionButtonParent;

        /// <summary>
        /// Set by AddRebindableActionButton to the newest button's index and by a button's
        /// StartRebind, which ignores a click when this already equals its own index.
        /// </summary>
        public int currentBindingIndex; // which Binding we are editting.
        public KeyboardControlsMenu KeyboardControlsMenu 
        {
            get { return _keyboardControlsMenu; }
            set
            {
                _keyboardControlsMenu = value;
            }
        }
        /// <summary>
        /// Buttons created by AddRebindableActionButton, in creation order; RefreshButtons and
        /// AddBinding walk this list.
        /// </summary>
        public List<RebindableActionButton> _rebindableButtons = new List<RebindableActionButton>();

        /// <summary>
        /// The action this row edits; AddBinding returns early while it is null, and RefreshAction
        /// reads its Name.
        /// </summary>
        public PlayerAction _playerAction;
        public PlayerAction PlayerAction
        {
            get { return _playerAction; }
            set
            {
                _playerAction = value;
            }
        }

        public bool _current;
        public bool Current
        {
            get { return _current; }
            set { _current = value; }
        }

        #endregion
        #region Methods

        // Shows this row for the action: one button per binding, up to maxRebindButtons.
        public void SetAction(InputMaster inRebind, PlayerAction inPlayerAction)
        {
            // Falls back to the nearest KeyboardControlsMenu in the parents so the callbacks and
            // coroutines below have a menu to work with.
            if (_keyboardControlsMenu == null)
                _keyboardControlsMenu = GetComponentInParent<KeyboardControlsMenu>();
            _playerAction = inPlayerAction;
            // Shows at least one button even when the action has no bindings, and never more than
            // maxRebindButtons: with the default 3, zero bindings give 1 button, two give 2 and
            // five give 3.
            int count = Mathf.Min(Mathf.Max(inPlayerAction.Bindings.Count, 1), maxRebindButtons);
            for (int i = 0; i < count; ++i)
                AddRebindableActionButton(i, inPlayerAction);
            // Runs after the buttons exist so each new button gets its binding text.
            RefreshAction();
        }

        public void DestroyButtons()
        {
            // Destroy all the rebindable action buttons.
            for (int i = 0; i < _rebindableButtons.Count; ++i)
            {
                Destroy(_rebindableButtons[i].gameObject);
            }
        }

        /// <summary>
        /// Each RefreshButton also makes the menu re-detect bindings before it writes its own text.
        /// </summary>
        public void RefreshButtons()
        {
            for (int i = 0; i < _rebindableButtons.Count; ++i)
            {
                _rebindableButtons[i].RefreshButton();
            }
        }

        /// <summary>
        /// Instantiates one button under rebindableActionButtonParent for binding slot inIndex and
        /// links it back to this row and action. The limit is checked against the parent's child
        /// count rather than _rebindableButtons, so any other children under that parent also count
        /// toward maxRebindButtons.
        /// </summary>
        public void AddRebindableActionButton(int inIndex, PlayerAction inPlayerAction)
        {
            if (rebindableActionButtonParent.childCount >= maxRebindButtons)
                return;

            // Once two children already exist, the slot index moves up by one; a requested index
            // of 2 then becomes 3.
            if (rebindableActionButtonParent.childCount >= 2)
                ++inIndex;

            currentBindingIndex = inIndex;
            RebindableActionButton newRebindableActionButton = Instantiate(rebindableActionButtonSource, rebindableActionButtonParent);
            // The newest button is centred here, and the loop below top-aligns every older sibling
            // button, so only the last one added stays centred.
            newRebindableActionButton.actionKeyText.alignment = TextAnchor.MiddleCenter;
            newRebindableActionButton.bindingIndex = inIndex;
            newRebindableActionButton.playerAction = inPlayerAction;
            newRebindableActionButton.RebindableAction = this;
            _rebindableButtons.Add(newRebindableActionButton);

            for (int i = 0; i < rebindableActionButtonParent.childCount; ++i)
            {
                if (newRebindableActionButton.transform == rebindableActionButtonParent.GetChild(i))
                    continue;

                if (rebindableActionButtonParent.GetChild(i).TryGetComponent(out RebindableActionButton inOldButton))
                {
                    inOldButton.actionKeyText.alignment = TextAnchor.UpperCenter;
                }
            }
        }
        /// <summary>
        /// Listen callback set by AddBinding. It runs the menu's duplicate check when duplicates
        /// are not allowed, may schedule the binding reapply, and returns true so InControl accepts
        /// the binding.
        /// </summary>
        public bool OnBindingFound(PlayerAction inPlayerAction, BindingSource inBindingSource)
        {
            for (int i = 0; i < _rebindableButtons.Count; ++i)
            {
                CheckForDuplicatePair(_rebindableButtons[i].playerAction.Name, inBindingSource, inPlayerAction);

            }

            if (!KeyboardControlsMenu._allowDuplicates)
                _keyboardControlsMenu.CheckForDuplicatePairsInAction(inPlayerAction.Name, inBindingSource, inPlayerAction);


            // The reapply runs when not in local multiplayer, when two-player duplicates are
            // allowed in local multiplayer, or when the menu's id is 2; otherwise only the
            // duplicate check happens.
            if ((KeyboardControlsMenu._allowTwoPlayerDuplicates && _keyboardControlsMenu._localMulti) || !_keyboardControlsMenu._localMulti || KeyboardControlsMenu.id == 2)
            {
                StartCoroutine(WaitToUpdateBindingArraySizeChange());
            }
            return true;
        }
        /// <summary>
        /// change their binding if we when we are not allowing duplicate.
        /// </summary>
        /// <param name="inCompareAction">The action we want to see if it duplicate.</param>
        /// <param name="inBindingSource">BindingSource.</param>
        /// <param name="inPlayerAction">PlayerAction.</param>
        public void CheckForDuplicatePair(string inCompareAction, BindingSource inBindingSource, PlayerAction inPlayerAction)
        {
            // Hands the check to the menu only when it disallows duplicates; with duplicates
            // allowed this call does nothing.
            if (!KeyboardControlsMenu._allowDuplicates)
                _keyboardControlsMenu.CheckForDuplicatePairsInAction(inPlayerAction.Name, inBindingSource, inPlayerAction);
        }

        public IEnumerator WaitToUpdateOtherActions(int inIndex)
        {
            yield return null;
        }

        /// <summary>
        /// Started on the menu after a binding is added or rejected. When inUnset is false it first
        /// waits for UIManager's prompt to close, then one more frame, then ends the duplicate
        /// check, updates devices, rebuilds the dictionary, re-detects bindings and flags
        /// preferences for saving.
        /// </summary>
        public IEnumerator WaitToUpdateChangeBackBindingOptions(bool inUnset, bool inAllowDuplicates)
        {
            if (!inUnset)
            {
                yield return new WaitUntil(() => !UIManager.Instance._prompt.gameObject.activeSelf);
            }

            yield return null;

            InputActionState inCurrentInputActionState = KeyboardControlsMenu._inputActionState;


            KeyboardControlsMenu.CheckForDuplicateEnd();

            // Menu ids 0 and -1 update every device; any other id updates only device 2.
            if (_keyboardControlsMenu != null && (_keyboardControlsMenu.id == 0 || _keyboardControlsMenu.id == -1))
                inCurrentInputActionState.UpdateAllDevices();
            else
                inCurrentInputActionState.UpdateID_Device(2);


            inCurrentInputActionState.UpdateDictionary();
            KeyboardControlsMenu.DetectNewBindings(false);
            KeyboardControlsMenu._savePrefs = true;
        }

        /// <summary>
        /// Waits one frame so the new binding is in the action. It then resets and reapplies that
        /// control's bindings in the shared InputActionState, sets the controller type from the
        /// last input, rebuilds the menu's input list and re-enables input.
        /// </summary>
        public IEnumerator WaitToUpdateBindingArraySizeChange()
        {
            yield return null;

            string controlName = _playerAction.Name;

            // These two actions are stored under different control names, so their names are
            // mapped before ResetBinding; every other action uses its own name.
            switch (_playerAction.Name)
            {
                case "B Menu":
                    controlName = "BMenu Option";
                    break;
                case "Start Menu":
                    controlName = "StartMenu Option";
                    break;
                default:
                    break;
            }
            KeyboardControlsMenu._inputActionState.ResetBinding(controlName);
            KeyboardControlsMenu._inputActionState.ApplyActionBindings(true);
            KeyboardControlsMenu._inputActionState.UpdateDictionary();

            InputControlType controlType = _playerAction.LastInputType;
            _keyboardControlsMenu.UpdateCurrentControllerType(controlType, true);
            KeyboardControlsMenu.DetectNewBindings(false);
            KeyboardControlsMenu._currentInputList = KeyboardControlsMenu._inputActionState._PlayerActions.SetupControls(_keyboardControlsMenu._controllerType);
            KeyboardControlsMenu.WaitForInputEnable();
            KeyboardControlsMenu._savePrefs = true;
        }

        /// <summary>
        /// Ends listening: clears the waiting flags and starts the cleanup coroutine on the menu,
        /// so the menu rather than this row owns it. It then restores the menu's listen platform
        /// and clears all three callbacks, so later input no longer reaches this row.
        /// </summary>
        public void OnBindingAdded(PlayerAction inPlayerAction, BindingSource inBindingSource)
        {
            KeyboardControlsMenu._waitingForInput = false;

            _keyboardControlsMenu.keyModifierDisplayed = false;

            _keyboardControlsMenu.StartCoroutine(WaitToUpdateChangeBackBindingOptions(false, KeyboardControlsMenu._allowDuplicates && KeyboardControlsMenu._allowTwoPlayerDuplicates));

            inPlayerAction.ListenOptions.Platform = KeyboardControlsMenu._listenPlatform;
            
            inPlayerAction.ListenOptions.OnBindingFound = null;
            inPlayerAction.ListenOptions.OnBindingAdded = null;
            inPlayerAction.ListenOptions.OnBindingRejected = null;
        }
        /// <summary>
        /// Does the same cleanup as OnBindingAdded, so a rejected binding also ends listening.
        /// </summary>
        public void OnBindingRejected(PlayerAction inPlayerAction, BindingSource inBindingSource)
        {
            KeyboardControlsMenu._waitingForInput = false;

            _keyboardControlsMenu.keyModifierDisplayed = false;

            _keyboardControlsMenu.StartCoroutine(
                WaitToUpdateChangeBackBindingOptions(false, KeyboardControlsMenu._allowDuplicates && KeyboardControlsMenu._allowTwoPlayerDuplicates)
                );
            inPlayerAction.ListenOptions.Platform = KeyboardControlsMenu._listenPlatform;
            inPlayerAction.ListenOptions.OnBindingFound = null;
            inPlayerAction.ListenOptions.OnBindingAdded = null;
            inPlayerAction.ListenOptions.OnBindingRejected = null;
        }

        public void PlayClickSound()
        {
            Manager.SoundManager.Instance.PlayUIMoveCursorClip();
        }

        /// <summary>
        /// Starts listening for a new binding on this row's action; a button's StartRebind calls
        /// it.
        /// </summary>
        public void AddBinding()
        {
            if (_playerAction == null)
                return;

            _keyboardControlsMenu.DisableNoneInputActionButtonTemp();

            PlayerAction playerAction = _playerAction;

            // OnBindingFound is assigned outright, while the other two handlers are removed before
            // they are added, so repeated calls leave exactly one subscription each.
            playerAction.ListenOptions.OnBindingFound = OnBindingFound;
            playerAction.ListenOptions.OnBindingAdded -= OnBindingAdded;
            playerAction.ListenOptions.OnBindingAdded += OnBindingAdded;
            playerAction.ListenOptions.OnBindingRejected -= OnBindingRejected;
            playerAction.ListenOptions.OnBindingRejected += OnBindingRejected;

            for (int i = 0; i < _rebindableButtons.Count; ++i)
                _rebindableButtons[i].RefreshButton();

            _keyboardControlsMenu.keyModifierDisplayed = false;

            // The listen platform follows the shared input style; for NA or any other style the
            // previous platform is kept.
            switch (KeyboardControlsMenu._inputActionState._inputType)
            {
                case InputActionState.InputStyle.Keyboard:
                    playerAction.ListenOptions.Platform = ListenPlatform.Keyboard;
                    break;
                case InputActionState.InputStyle.Controller:
                    playerAction.ListenOptions.Platform = ListenPlatform.InControl;
                    break;
                case InputActionState.InputStyle.NA:
                    Debug.Log("whoo");
                    break;
                default:
                    break;
            }
            _keyboardControlsMenu._lastPlayerAction = playerAction.Name;
            // SetUpdate(true) runs the sequence on unscaled time, so it also plays while the time
            // scale is zero. The menu starts waiting first, and the new-binding message appears
            // 0.11 seconds later.
            Sequence buttonSequence = DOTween.Sequence();
            buttonSequence.SetUpdate(true);
            buttonSequence.AppendCallback(() => _keyboardControlsMenu.StartWaitForInput(playerAction.ListenOptions.Platform));
            buttonSequence.AppendInterval(.11f);
            buttonSequence.AppendCallback(() => newBindingMessage.SetActive(true));
        }

        public void RefreshAction()
        {
            PlayerAction playerAction = _playerAction;
            // Produces for example "Jump (KB/M): " for the keyboard style and "Jump (GP): " for
            // any other style.
            actionNameText.text = playerAction.Name + " (" + (InputActionState._currentInputStyle == InputActionState.InputStyle.Keyboard ? "KB/M" : "GP") + "): ";



            RefreshButtons();
        }

        /// <summary>
        /// Clears UIManager's holdForText whenever this row is disabled.
        /// </summary>
        public void OnDisable()
        {
            UIManager.Instance.holdForText = false;
        }

        #endregion

    }
}

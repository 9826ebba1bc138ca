/*
 * One binding slot in a rebinding row: it shows binding number bindingIndex of its PlayerAction
 * and starts a rebind when clicked. RebindableAction creates it and sets bindingIndex,
 * playerAction and the back-reference. RefreshButton then reads the action's Bindings list, and
 * StartRebind hands off to the row's AddBinding and realigns the sibling slots.
 */
using UnityEngine;
using InControl;
using UnityEngine.UI;
using UnityEngine.Events;
using TalneRex.Input;


namespace TalneRex.UI
{
    public class RebindableActionButton : MonoBehaviour
    {
        public Text actionKeyText;
        public int bindingIndex;
        public PlayerAction playerAction;
        public ColorPulseUI colorPulseUI;
        /// <summary>
        /// Written only through the write-only property below; RefreshButton and StartRebind read
        /// this field.
        /// </summary>
        public RebindableAction _rebindableAction;
        public RebindableAction RebindableAction
		{
			set
			{
                _rebindableAction = value;
			}
		}
        public void PlayClickSound()
        {
            Manager.SoundManager.Instance.PlayUIMoveCursorClip();
        }

        /// <summary>
        /// Asks the menu to re-detect bindings, then writes the slot text. A key binding shows the
        /// name of the last key in its combo and any other binding shows a device-specific name; an
        /// empty name falls back to the binding's own Name, and a slot past the end of Bindings
        /// shows "- ".
        /// </summary>
        public void RefreshButton()
        {
            if (_rebindableAction.KeyboardControlsMenu == null)
                return;

            _rebindableAction.KeyboardControlsMenu.DetectNewBindings(false);

            if (_rebindableAction.KeyboardControlsMenu._inputActionState == null)
                return;

            int foundBindingLimit = 0;

            // Reset on every refresh and set to true only when the shown binding is a key binding.
            playerAction.ListenOptions.IncludeModifiersAsFirstClassKeys = false;

            if (playerAction.Bindings.Count > bindingIndex && foundBindingLimit < playerAction.Bindings.Count)
            {
                string value = "";
                BindingSource newBinding = playerAction.Bindings[bindingIndex];

                if (newBinding is KeyBindingSource keyBindingSource)
                {
                    KeyCombo keys = keyBindingSource.Control;
                    playerAction.ListenOptions.IncludeModifiersAsFirstClassKeys = true;

                    for (int i = 0; i < keys.IncludeCount; ++i)
                    {
                        value = H.GetKeyboardName(keys.Get(i));
                        Debug.Log("binding found : " + value + " " + keys.Get(i) + " " + playerAction.Name);
                        Debug.Log(playerAction + "__________" + newBinding + "</_______");
                    }
                    Debug.Log("~~~~~~~~~~" + playerAction + "______" + newBinding + "_______");
                    ++foundBindingLimit;
                }
                else
                {
                    value = H.GetNonKeyboardName(newBinding, H.InputS.device);
                    ++foundBindingLimit;
                }
                if (value == "")
                {
                    value = playerAction.Bindings[bindingIndex].Name;
                }

                actionKeyText.text = " " + value;
            }
            else
            {
                string value = "- "; ;
                actionKeyText.text = value;

            }
            actionKeyText.alignment = TextAnchor.MiddleCenter;
        }

        /// <summary>
        /// Clicking the slot that is already being edited does nothing. Otherwise the slot becomes
        /// the row's current one, is tinted and centred, and the row starts listening.
        /// </summary>
        public void StartRebind()
        {
            if (_rebindableAction == null)
                return;

            if (_rebindableAction.currentBindingIndex == bindingIndex)
                return;

            _rebindableAction.currentBindingIndex = bindingIndex;
            actionKeyText.alignment = TextAnchor.MiddleCenter;
            actionKeyText.color = new Color(0.32189305f, 0.1332164f, 0.9245283f);
            _rebindableAction.AddBinding();

            // Only this button stays centred; every sibling button is top-aligned while this one
            // waits for input.
            for (int i = 0; i < _rebindableAction.rebindableActionButtonParent.childCount; ++i)
            {
                if (_rebindableAction.rebindableActionButtonParent.GetChild(i).TryGetComponent(out RebindableActionButton rebindableActionButton))
                {
                    if (transform == rebindableActionButton.transform)
                    {
                        rebindableActionButton.actionKeyText.alignment = TextAnchor.MiddleCenter;
                        continue;
                    }
                    rebindableActionButton.actionKeyText.alignment = TextAnchor.UpperCenter;
                }
            }
        }
    }
}

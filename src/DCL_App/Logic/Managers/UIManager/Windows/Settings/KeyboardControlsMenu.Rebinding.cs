/*
 * Runs the keyboard controls menu's rebinding steps. A listen starts on the action named by
 * _lastPlayerAction while input is blocked, and it ends by unblocking input and refreshing every
 * row. A new binding is removed from other actions of the same set unless duplicates or that pair
 * are allowed. Unsaved changes are found by comparing the bindings serialized now with the JSON
 * text held in GameSettings.Controls.
 */
using System.Collections.Generic;
using System.Linq;
using InControl;
using TalneRex.InputSystem;
using TalneRex.Manager;

namespace TalneRex.UI
{
	// The rebinding state of the keyboard controls menu: listening for a new binding, duplicates, unsaved changes.
	public partial class KeyboardControlsMenu
	{
		public bool _allowTwoPlayerDuplicates;
		public bool _localMulti;
		public int id;
		public bool _savePrefs;
		public bool _waitingForInput;
		public bool keyModifierDisplayed;
		public int _controllerType;
		public string _lastPlayerAction;
		public ListenPlatform _listenPlatform = ListenPlatform.Keyboard;
		public List<string> _currentInputList = new List<string>();

		public InputMaster Rebind => InputMaster.Inst;
		public InputActionState _inputActionState => InputActionState._inputActionState;
		public bool _allowDuplicates => allowDuplicateBindingsPerSet;

		// The bindings were set up before when the settings hold them; the first run saves the defaults.
		protected override void AwakeCall()
		{
			_initialize = !string.IsNullOrEmpty(GameSettings.Instance.Controls);
		}

		// Another action of the same set that has the binding loses it, unless the pair may share bindings.
		public void CheckForDuplicatePairsInAction(string inActionName, BindingSource inBinding, PlayerAction inPlayerAction)
		{
			// Nothing is removed when duplicates are allowed per set, or when setting a binding
			// should not unset it elsewhere.
			if (allowDuplicateBindingsPerSet || !unsetDuplicateBindingOnSet)
				return;
			foreach (PlayerAction other in inPlayerAction.Owner.Actions)
			{
				// The action being rebound keeps its binding, and so does an allowed partner. For
				// example, if Jump and Confirm are listed as a pair, binding Space to Jump leaves
				// Confirm's Space in place.
				if (other == inPlayerAction || !other.HasBinding(inBinding) || IsAllowedPair(inActionName, other.Name))
					continue;
				other.RemoveBinding(inBinding);
			}
		}

		public bool IsAllowedPair(string inAction1, string inAction2)
		{
			// A pair matches in either order, and a null list allows no pair.
			return allowDuplicatePairs != null && allowDuplicatePairs.Any(p =>
				(p.action1 == inAction1 && p.action2 == inAction2) || (p.action1 == inAction2 && p.action2 == inAction1));
		}

		public void CheckForDuplicateEnd()
		{
			RefreshRows();
		}

		// Unsaved changes are bindings that differ from the ones in the settings.
		public void DetectNewBindings(bool inAcceptCurrent)
		{
			if (inAcceptCurrent)
				GameSettings.Instance.Controls = Rebind.SaveToJsonString();
			bool changed = Rebind.SaveToJsonString() != GameSettings.Instance.Controls;
			// NeedsSave is assigned only when the value changes, so its setter does not run on
			// every call.
			if (changed != _needsSave)
				NeedsSave = changed;
		}

		public void UpdateCurrentControllerType(InputControlType inControlType, bool inRefresh)
		{
			// InputControlType.None counts as keyboard (0), and any other control type counts as
			// controller (1).
			_controllerType = inControlType == InputControlType.None ? 0 : 1;
			InputActionState.InputStyle style = _controllerType == 0 ? InputActionState.InputStyle.Keyboard : InputActionState.InputStyle.Controller;
			// Both the shared static style and the shared state's own input type are set to the
			// same value.
			InputActionState._currentInputStyle = style;
			_inputActionState._inputType = style;
			if (inRefresh)
				RefreshRows();
		}

		public void DisableNoneInputActionButtonTemp()
		{
			blockInput.SetActive(true);
		}

		public void StartWaitForInput(ListenPlatform inPlatform)
		{
			_listenPlatform = inPlatform;
			_waitingForInput = true;
			PlayerAction action = Rebind.GetAllActions().FirstOrDefault(a => a.Name == _lastPlayerAction);
			if (action != null)
				action.ListenForBinding();
		}

		public void WaitForInputEnable()
		{
			_waitingForInput = false;
			blockInput.SetActive(false);
			RefreshRows();
		}

		public void RefreshRows()
		{
			// Nothing happens before the row list exists, and null rows are passed over.
			if (_rebindableActions == null)
				return;
			foreach (RebindableAction row in _rebindableActions)
			{
				if (row == null)
					continue;
				// Each row's new-binding message is hidden before its action is refreshed.
				if (row.newBindingMessage != null)
					row.newBindingMessage.SetActive(false);
				row.RefreshAction();
			}
		}
	}
}

/*
 * Builds a keyboard rebinding list from the input master's actions and keeps it in step with the
 * controls JSON in the game settings. StartMenu clears the rows, reloads Rebind from the saved
 * JSON and clones one row per non-excluded action. Save writes Rebind back, and NeedsSave dims the
 * saved indicator while edits are pending.
 */
using InControl;
using TalneRex.Data;
using TalneRex.InputSystem;
using TalneRex.Manager.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TalneRex.UI
{
	/// <summary>
	/// Controls menu with built in rebinding.
	/// </summary>
	public partial class KeyboardControlsMenu : UIWindow
    {
		public string[] excludeActions;
		public AllowDuplicates[] allowDuplicatePairs;

		public bool includeControllers;
		public bool includeUnknownControllers;
		public bool includeNonStandardControls;
		public bool includeMouseButtons;
		public bool includeModifiersAsFirstClassKeys;

		public bool allowDuplicateBindingsPerSet;
		public bool unsetDuplicateBindingOnSet;

		public bool includeKeys;

		public CanvasGroup settingsSaved;
		public GameObject blockInput;
		public RectTransform rebindableActionParent;

		public RebindableAction rebindableActionSource;
		public RebindableActionsHeader rebindableActionsHeaderSource;

		[Serializable]
		public class AllowDuplicates
		{
			public string action1;
			public string action2;
		}

		/// <summary>
		/// Every set calls UIReset.Set. True dims the saved indicator to half alpha and stops it
		/// blocking raycasts; false restores it only if it was dimmed.
		/// </summary>
		public bool NeedsSave
        {
			get => _needsSave;
			set
			{
				_needsSave = value;
				UIReset.Set();
				if (value)
				{
					settingsSaved.blocksRaycasts = false;
					settingsSaved.alpha = 0.5f;
				}
				else if (settingsSaved.alpha < 1f)
				{
					settingsSaved.blocksRaycasts = true;
					settingsSaved.alpha = 1f;
				}
			}
		}

		/// <summary>
		/// Clears the Current flag on the previous row before flagging the new one, so at most one
		/// row is flagged through this setter.
		/// </summary>
		public RebindableAction CurrentRebindableAction
		{
			get => _currentRebindableAction;
			set
			{
				if(_currentRebindableAction != null)
					_currentRebindableAction.Current = false;

				_currentRebindableAction = value;
				if(_currentRebindableAction != null)
					_currentRebindableAction.Current = true;
			}
		}

		public List<RebindableAction> RebindableActions => _rebindableActions;
		public List<RebindableActionsHeader> RebindableActionsHeaders => _rebindableActionsHeaders;

		public bool _needsSave;

		public RebindableAction _currentRebindableAction;
		public List<RebindableAction> _rebindableActions;
		public List<RebindableActionsHeader> _rebindableActionsHeaders;

		public override void Awake()
		{
			base.Awake();
			InputAction.prefixModifierNames = InputMaster.Inst.prefixKeyNames;
			InputAction.suffixModifierNames = InputMaster.Inst.suffixKeyNames;

			// The lists must exist before the first-run reset below, because ResetToDefault calls
			// StartMenu, which fills them.
			_rebindableActions = new List<RebindableAction>();
			_rebindableActionsHeaders = new List<RebindableActionsHeader>();

			// The templates stay inactive; only the clones made by the Setup methods are switched
			// on.
			rebindableActionsHeaderSource.gameObject.SetActive(false);
			rebindableActionSource.gameObject.SetActive(false);

			settingsSaved.blocksRaycasts = true;
            settingsSaved.alpha = 1f;

			// On the first Awake the defaults are written to the settings and saved, with
			// inShowMessage false.
			if (!_initialize)
			{
				ResetToDefault();
				Save(false);
				_initialize = true;
			}
		}

		public bool IsInExclude(string inName)
        {
			for (int _i = 0; _i < excludeActions.Length; _i ++)
            {            
				// An exact, case-sensitive match against excludeActions.
				if(inName == excludeActions[_i])
					return true;
            }

			return false;
        }

		public override void OnEnable()
		{
			base.OnEnable();
			StartMenu();
		}

		public void StartMenu()
		{
			// blockInput stays on while the old rows are torn down and the new ones are created.
			blockInput.SetActive(true);
			DestroyActions();

			NeedsSave = false;
			CurrentRebindableAction = null;
			// This replaces any unsaved binding changes in Rebind with the saved JSON, which is
			// how ReloadAndBack discards edits.
			Rebind.LoadFromJsonString(GameSettings.Instance.Controls, false);

			foreach (PlayerAction _action in InputMaster.Inst.GetAllActions())
			{
				if (excludeActions.Contains(_action.Name))
					continue;

				// Assigning IncludeKeyboard resets the listen options; mouse buttons are then
				// added only when includeMouseButtons is set.
				_action.ListenOptions = RebindListenOptions.IncludeKeyboard;
				_action.ListenOptions.IncludeMouseButtons = includeMouseButtons;
				SetupAction(_action);
			}

			blockInput.SetActive(false);
		}

		public void SetupHeader(string inHeader)
		{
			var _newHeader = Instantiate(rebindableActionsHeaderSource, rebindableActionParent);
			_newHeader.gameObject.SetActive(true);
			_newHeader.SetItem(Rebind);
			_newHeader.SetActionName(inHeader);
			_rebindableActionsHeaders.Add(_newHeader);
		}

		public void SetupAction(PlayerAction inPlayerAction)
		{
			var _newRebindableAction = Instantiate(rebindableActionSource, rebindableActionParent);
			_newRebindableAction.gameObject.SetActive(true);
			_newRebindableAction.SetAction(Rebind, inPlayerAction);
			_rebindableActions.Add(_newRebindableAction);
		}

		public override void Back()
		{
			// Backing out with pending edits saves them rather than dropping them.
			if (NeedsSave)
				SaveAndBack();
			else
				base.Back();
		}

		public void ReloadAndBack()
		{
			StartMenu();
			base.Back();
		}

		public void SaveAndBack()
		{
			// Save runs before StartMenu so the rebuilt rows reflect the JSON that was just saved.
			Save();

			StartMenu();

			base.Back();
		}

		public void Save(bool inShowMessage = true)
        {
			GameSettings.Instance.Controls = Rebind.SaveToJsonString();
			GameSettings.Instance.Save();
			NeedsSave = false;
		}

		public void ResetToDefault()
		{
			CurrentRebindableAction = null;
			// Overwrites the stored controls with the defaults and persists them before StartMenu
			// reloads from the settings.
			GameSettings.Instance.Controls = Rebind.ResetToDefaultJsonString();
			GameSettings.Instance.Save();

			StartMenu();
		}

		public void DestroyActions()
		{
			// Returns early if the lists don't exist yet. Destroy takes effect at the end of the
			// frame, so the lists are cleared at once to keep old rows out of the rebuilt set.
			if(_rebindableActions == null)
				return;

			for (int i = 0; i < _rebindableActions.Count; i++)
			{
				Destroy(_rebindableActions[i].gameObject);
			}

			_rebindableActions.Clear();

			for (int i = 0; i < _rebindableActionsHeaders.Count; i++)
			{
				Destroy(_rebindableActionsHeaders[i].gameObject);
			}

			_rebindableActionsHeaders.Clear();
		}

		public override void OnDisable()
		{
			DestroyActions();
		}
	}
}

/*
 * Central singleton for the UI. It holds editor-set references to every menu window, the shared
 * colours and timings, and the singleton instance behind the static Inst. Init copies the layer
 * order into the window list and marks the manager ready. After that, windows push themselves onto
 * a focus stack through UnFocusOtherWindows and pop off through RemvoeFromFocusStack. Each frame,
 * Update lets window input go first, then handles pause and the inventory toggle. The dim overlay
 * and the save-game notice fade through DOTween tweens kept in fields, so each new fade can kill
 * the running one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EasyFeedback;
using TalneRex.UI;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Input = TalneRex.Input;
using UIEvent = UnityEngine.EventSystems.BaseEventData;

public partial class UIManager : AbstractGameManager
{
	/// <summary>
	/// Assigned in Init by the first instance to run it. It stays null until then, so Inst and
	/// Available depend on Init having run.
	/// </summary>
	public static UIManager inst;

	/// <summary>
	/// Init copies this array into _uiWindows in the same order.
	/// </summary>
	[Tooltip("0 = Highest Window and will render on top of everything else.")]
	public UIWindow[] windowLayerOrder;

    public QuestionDlg _questionDialog; //Set in Editor.
	public InGameScreenOverlays _screenOverlays;
	public SplashScreen _splashScreen;
	public XboxControlsMenu _xboxControlsMenu;
	public KeyboardControlsMenu _keyboardControlsMenu;
	public HelpMenu _helpMenu;
	public FeedbackForm _feedbackMenu;
	public LanguageMenu _languageMenu;
	public GraphicsLogic _graphicsMenu;
	public OptionsLogic _optionsMenu;
	public PauseMenu _pauseMenu;
	public MainMenuLogic _mainMenu;
	public SettingsMenu _settingsMenu;
	public CreditsMenu _creditsMenu;
	public SaveFileMenu _saveFileMenu;
	public HotSwapMenu _hotSwapMenu;
	public InventoryMenu _inventoryMenu;
	public ActionPromptHUD _actionPromptHUD;
	public ItemPickupWindow _itemPickupWindow;
	public InGameHUD _inGameHUD;
	public ContextPromptMenu _contextPromptMenu;
	public LorePromptMenu _lorePromptMenu;
	public PhotoModeMenu _photoModeMenu;
	public StatPageMenu _statPageMenu;
	public BossReplayShrineMenu _bossReplayShrineMenu;
	public GenericOnScreenMessage _genericOnScreenMessage;
	public Camera canvasCamera;

	public PlayerPaperDoll playerPaperDollPrefab;
	public PlayerPaperDoll _playerPaperDoll;
	public GameObject cutsceneSkipText;
	public GameObject cutsceneHoldSkipText;
	public Image dim;
	public Image cutsceneHoldImage;
	public Text saveGameText;
	public Color saveGameTextColor;
	public float saveGameTextFadeTime;
	/// <summary>
	/// Kept so that a repeated DisplaySaveGameText call can kill the fade still in progress.
	/// </summary>
	public Tweener _saveGameTweener;
	public Image spinner;
	public GameObject loadingCanvas;
	public bool _inMainMenu;
	/// <summary>
	/// Only read here, through Locked. Nothing in this part of the class writes it.
	/// </summary>
	public bool _locked;
	public UI.RepaintHandler _uiRepaintHandlerMenu = new UI.RepaintHandler();

	public bool Locked { get { return this._locked; } }

	/// <summary>
	/// Passes the given UI types straight to the shared menu repaint handler.
	/// </summary>
	public void SetRepaintQueue(params UI.RepaintHandler.Unit.UIType[] inTypes)
	{
		this._uiRepaintHandlerMenu.SetRepaintQueue(inTypes);
	}

	[Header("Generic Colors")]
	public Color genericNormalColor;
	public Color genericHighlightedColor;
	public Color genericPressedColor;
	public Color genericDisabledColor;
	public Color genericButtonTextColor;

	/// <summary>
	/// Target alpha that FadeInDim tweens the dim image to.
	/// </summary>
	public float dimMaxAlpha;

	[Header("Inventory")]
	public Color slotDisabledColor; 
	public Color tabOnColor;
	public Color tabOffColor;
	public Color gridSquareOnColor;
	public Color gridSquareOffColor;
	public Color greyedOut;
	public Color unavailable;

	[Header("Alerts")]
	public Color durabilityAlertBackground;
	public Color durabilityAlertFill;
	public Color statusAlertBackground;
	public Color statusAlertFill;
	public float statusAlertTime;
	public float statusAlertWait;
	public Color statusGainBackground;
	public Color statusGainFill;
	public float statusGainTime;
	public float statusGainWait;

	[Header("Other Defaults")]
	public Color durabilityDefaultBackground;
	public Color durabilityDefaultFill;
	/// <summary>
	/// Used as the duration of both FadeInDim and FadeOutDim.
	/// </summary>
	public float UIWindowFadeInTime;

	public RectTransform canvas;

	public enum HUDShowOption
	{
		AutoHide,
		AlwaysShow,
		Disabled
	}
	
	public static bool AlwaysShowStamina;
	public HUDShowOption DockedHUD;
	public HUDShowOption FloatingHUD;
	public static bool HideActionPrompts;
	public static bool HideShakeTap;

	public QuestionDlg QuestionDialog { get { return this._questionDialog; } }
	public InGameScreenOverlays ScreenOverlays { get { return this._screenOverlays; } }
	public SplashScreen SplashScreen { get { return this._splashScreen; } }
	public XboxControlsMenu XboxControlsMenu { get { return this._xboxControlsMenu; } }
	public KeyboardControlsMenu KeyboardControlsMenu { get { return this._keyboardControlsMenu; } }
	public HelpMenu HelpMenu { get { return this._helpMenu; } }
	public FeedbackForm FeedbackMenu { get { return this._feedbackMenu; } }
	public LanguageMenu LanguageMenu { get { return this._languageMenu; } }
	public GraphicsLogic GraphicsMenu { get { return this._graphicsMenu; } }
	public OptionsLogic OptionsMenu { get { return this._optionsMenu; } }
	public PauseMenu PauseMenu { get { return this._pauseMenu; } }
	public MainMenuLogic MainMenu { get { return this._mainMenu; } }
	public SettingsMenu SettingsMenu { get { return this._settingsMenu; } }
	public CreditsMenu CreditsMenu { get { return this._creditsMenu; } }
	public SaveFileMenu SaveFileMenu { get { return this._saveFileMenu; } }
	public HotSwapMenu HotSwapMenu { get { return this._hotSwapMenu; } }
	public InventoryMenu InventoryMenu { get { return this._inventoryMenu; } }
	public ActionPromptHUD ActionPromptHUD { get { return this._actionPromptHUD; } }
	public ItemPickupWindow ItemPickupWindow { get { return this._itemPickupWindow; } }
	public InGameHUD InGameHUD { get { return this._inGameHUD; } }
	public ContextPromptMenu ContextPromptMenu { get { return this._contextPromptMenu; } }
	public LorePromptMenu LorePromptMenu { get { return this._lorePromptMenu; } }
	public PhotoModeMenu PhotoModeMenu { get { return this._photoModeMenu; } }
	public StatPageMenu StatPageMenu { get { return this._statPageMenu; } }
	public BossReplayShrineMenu BossReplayShrineMenu { get { return this._bossReplayShrineMenu; } }
	public GenericOnScreenMessage GenericOnScreenMessage { get { return this._genericOnScreenMessage; } }
	public PlayerPaperDoll PlayerPaperDoll { get { return this._playerPaperDoll; } }
	public Canvas Canvas { get { return this._canvas; } }

	#region Properties

	/// <summary>
	/// Stays false until Init has assigned inst and then waited one GameManager.step before setting
	/// _initialized.
	/// </summary>
	public static bool Available { get { return UIManager.Inst != null && UIManager.Inst.Initialized; } }

	/// <summary>
	/// Gets a value indicating whether this instance has initialized.
	/// </summary>
	/// <value><c>true</c> if this instance has initialized; otherwise, <c>false</c>.</value>
	public bool Initialized { get { return this._initialized; } }

	/// <summary>
	/// Gets the instance of the manager.
	/// </summary>
	/// <value>The inst.</value>
	public static UIManager Inst { get { return UIManager.inst; } }

	#endregion

	/// <summary>
	/// Filled from windowLayerOrder in Init. UnFocusOtherWindows walks this list.
	/// </summary>
	public List<UIWindow> _uiWindows;
    /// <summary>
    /// Used as a stack: the last element is the topmost focused window. The Contains check in
    /// UnFocusOtherWindows keeps each window in it at most once.
    /// </summary>
    public List<UIWindow> _focusOrderStack;
    public Canvas _canvas;

    public bool _initialized;

	/// <summary>
	/// Null until the first dim fade starts. FadeInDim uses null to tell that no tween exists yet.
	/// </summary>
	public Tweener _dimFade;

    /// <summary>
    /// Returns true when the save pane is already open or has just been opened, and false when
    /// paralysis blocks saving. The pane's data is refreshed before the check, so it is current
    /// whenever the pane does open.
    /// </summary>
    public static bool ClickSave()
    {
        var pane = UIManager.inst.SaveFileMenu;

        if (pane.IsOpen)
            return true;
        else
        {
            pane.ForceDataRefresh();

            Player primary = GameManager.Inst.GetPrimaryPlayer();
            Player secondary = GameManager.Inst.GetSecondaryPlayer1();

            // The plain primary && test treats a missing player as not paralysed. Only a Local
            // paralysis affliction blocks the save.
            bool primary_paralyzed = primary && primary.IsStatusBad(StatusAilmentType.Paralysis) && primary.paralysis.Affliction == Paralysis.ParalysedType.Local;

            bool secondary_paralyzed = secondary && secondary.IsStatusBad(StatusAilmentType.Paralysis) && secondary.paralysis.Affliction == Paralysis.ParalysedType.Local;

            if (primary_paralyzed || secondary_paralyzed)
            {
                string ch = Locale.GetEnumText("MenuText", "CHARACTER_SAVE_RESTR");

                // Both placeholders are filled whichever player is the paralysed one. The
                // primary's name is always looked up, and an absent secondary player gives an
                // empty second name.
                string res = Locale.Replace(Locale.Replace(ch, "{ character_1 }", Locale.GetCharacterName(primary.CharacterID)), "{ character_2 }", secondary != null ? Locale.GetCharacterName(secondary.CharacterID) : string.Empty);

                GenericOnScreenMessage.DisplayMessage(res);
                return false;
            }

            // The save pane is opened through the context prompt menu rather than on its own.
            UIManager.Inst.ContextPromptMenu.Open(pane);
        }
        return true;
    }

    /// <summary>
    /// Same flow as ClickSave, including the Local paralysis check, but it shows the
    /// load-restriction text.
    /// </summary>
    public static bool ClickLoad()
    {
        var pane = UIManager.inst.SaveFileMenu;

        if (pane.IsOpen)
            return true;
        else
        {
            pane.ForceDataRefresh();

            Player primary = GameManager.Inst.GetPrimaryPlayer();
            Player secondary = GameManager.Inst.GetSecondaryPlayer1();

            bool primary_paralyzed = primary && primary.IsStatusBad(StatusAilmentType.Paralysis) && primary.paralysis.Affliction == Paralysis.ParalysedType.Local;

            bool secondary_paralyzed = secondary && secondary.IsStatusBad(StatusAilmentType.Paralysis) && secondary.paralysis.Affliction == Paralysis.ParalysedType.Local;

            if (primary_paralyzed || secondary_paralyzed)
            {
                string ch = Locale.GetEnumText("MenuText", "CHARACTER_LOAD_RESTR");

                string res = Locale.Replace(Locale.Replace(ch, "{ character_1 }", Locale.GetCharacterName(primary.CharacterID)), "{ character_2 }", secondary != null ? Locale.GetCharacterName(secondary.CharacterID) : string.Empty);

                GenericOnScreenMessage.DisplayMessage(res);
                return false;
            }

            UIManager.Inst.ContextPromptMenu.Open(pane);
        }
        return true;
    }

    //MAIN INITIALIZATION
	/// <summary>
	/// Initialize this manager when it loads.
	/// </summary>
	public override IEnumerator Init()
	{
		// The first instance becomes the singleton, and any later instance destroys its own
		// GameObject.
		if (UIManager.inst == null)
			UIManager.inst = this;
		else if (UIManager.inst != this)
			GameObject.Destroy (this.gameObject);

		this._uiWindows = new List<UIWindow> ();
        this._focusOrderStack = new List<UIWindow> ();
		
        // The index order is kept, so _uiWindows[0] is the highest layer.
        for(int i = 0; i < this.windowLayerOrder.Length; i++)
		    this._uiWindows.Add(this.windowLayerOrder [i]);
		
        // Read from this same GameObject; the Canvas property returns it.
        this._canvas = GetComponent<Canvas>();

        // The dim overlay starts hidden and is only turned on by FadeInDim.
        UIManager.inst.dim.gameObject.SetActive(false);

        // Waiting one step keeps Available false until the next step has passed.
        yield return GameManager.step;

		this._initialized = true;
		yield break;
	}
	
	/// <summary>
	/// On a scene change the camera is switched off, and the dim is reset to zero alpha and hidden,
	/// whatever fade it was in.
	/// </summary>
	public override void OnSceneAboutToLoad(GameScene inCurrentScene, GameScene inNewScene)
	{
		GameManager.Inst.SetCameraIsOn(false);
		this.dim.color = new Color(this.dim.color.r, this.dim.color.g, this.dim.color.b, 0.0f);
		this.dim.gameObject.SetActive(false);
	}

    /// <summary>
    /// Forces all open windows to set themselves to unfocused, so the input is set to play.
    /// </summary>
    /// <param name="inFocusedWindow"></param>
    public void UnFocusOtherWindows(UIWindow inFocusedWindow)
    {
        // Only open windows other than the one gaining focus are told they are unfocused. Closed
        // windows are left alone.
        foreach (UIWindow uiWindow in this._uiWindows)
            if (uiWindow != inFocusedWindow && uiWindow.IsOpen)
                uiWindow.SetNotFocused();

        // A window already in the stack keeps its old position and is not moved to the top. For
        // example, with stack [A, B], focusing A leaves it as [A, B].
        if (!this._focusOrderStack.Contains(inFocusedWindow))
            this._focusOrderStack.Add(inFocusedWindow);
    }

    /// <summary>
    /// Returns the last-added window, or null when the stack is empty.
    /// </summary>
    public UIWindow PeekAtFocusStack()
    {
        if (this._focusOrderStack.Count > 0)
        {
            return this._focusOrderStack [this._focusOrderStack.Count - 1];
        }

        return null;
    }

    /// <summary>
    /// Removing a window not in the stack changes nothing. Even so, when inFocusNextHighestWindow
    /// is true, the current top of the stack still gets SetFocused.
    /// </summary>
    public void RemvoeFromFocusStack(UIWindow inFocusedWindow, bool inFocusNextHighestWindow)
    {
        this._focusOrderStack.Remove(inFocusedWindow);
        
        if (inFocusNextHighestWindow)
        {
            if (this._focusOrderStack.Count > 0)
            {
                UIWindow uiWindow = this._focusOrderStack [this._focusOrderStack.Count - 1];
                uiWindow.SetFocused();
            }
        }
    }

	/// <summary>
	/// Refocuses the top window only if it is currently NotFocused, and returns true only in that
	/// case. An empty stack returns false.
	/// </summary>
	public bool BackToPreviousFocused()
	{
		int count = this._focusOrderStack.Count;
		if (count >= 1)
		{
			var uiWindow = this._focusOrderStack [count - 1];
			if (uiWindow.focusType == UIWindow.FocusType.NotFocused)
			{
				uiWindow.SetFocused ();
				return true;
			}
		}
		return false;
	}

	public void Update()
	{
		// Window input has priority. When ProcessWindowInput returns true, pause and inventory
		// presses are ignored for that frame.
		if (ProcessWindowInput())
			return;
		if (Input.Pause.Pressed)
			GameManager.Inst.TogglePause();
		// In the world the inventory button opens the inventory screen, or closes it.
		if (Input.Inventory.Pressed && !GameMain.Paused && GameMain.Inst.CurrentScene == GameScene.World)
			this.ToggleMenu(nameof(InventoryMenu), 0);
	}

    /// <summary>
    /// The first fade starts from alpha 0. Later calls kill the running tween and continue from the
    /// current alpha, so a fade-out stopped at 0.3 fades back in from 0.3 toward dimMaxAlpha.
    /// </summary>
    public void FadeInDim()
    {
        UIManager.inst.dim.gameObject.SetActive(true);
        if (this._dimFade == null)
        {
            UIManager.inst.dim.color = new Color(UIManager.inst.dim.color.r, UIManager.inst.dim.color.g, UIManager.inst.dim.color.b, 0f);
        }
        else
        {
            this._dimFade.Kill();
        }
        this._dimFade = DOTween.To(() => UIManager.inst.dim.color, (x) => UIManager.inst.dim.color = x, new Color(UIManager.inst.dim.color.r, UIManager.inst.dim.color.g, UIManager.inst.dim.color.b, UIManager.inst.dimMaxAlpha), UIManager.inst.UIWindowFadeInTime);
    }

    /// <summary>
    /// Replaces the stored tween reference and plays the MenuBack sound. The dim object stays
    /// active once it reaches alpha zero.
    /// </summary>
    public void FadeOutDim() 
    {
        this._dimFade = DOTween.To(() => UIManager.inst.dim.color, (x) => UIManager.inst.dim.color = x, new Color(UIManager.inst.dim.color.r, UIManager.inst.dim.color.g, UIManager.inst.dim.color.b, 0f), UIManager.inst.UIWindowFadeInTime);
		SoundManager.Inst.PlaySoundEffect(SoundEffect.MenuBack);
    }

    /// <summary>
    /// Each call resets the text to saveGameTextColor, kills any running fade, and starts a new
    /// tween driving alpha to zero over saveGameTextFadeTime.
    /// </summary>
    public void DisplaySaveGameText()
	{
		UIManager.inst.saveGameText.color = this.saveGameTextColor;
		
		if (this._saveGameTweener == null)
			UIManager.inst.saveGameText.color = new Color (UIManager.inst.saveGameText.color.r, UIManager.inst.saveGameText.color.g, UIManager.inst.saveGameText.color.b, 0f);
		else
			this._saveGameTweener.Kill ();

		this._saveGameTweener = DOTween.To (() => UIManager.inst.saveGameText.color, (x) => UIManager.inst.saveGameText.color = x, new Color(UIManager.inst.saveGameText.color.r, UIManager.inst.saveGameText.color.g, UIManager.inst.saveGameText.color.b, 0.0f), UIManager.inst.saveGameTextFadeTime);
	}
}

using TalneRex.UI;
using UnityEngine;
using UnityEngine.UI;

// The window stack: windows open on top of it, the top open interactable window takes the input, closing one focuses the next.
public partial class UIManager
{
	public static UIManager Instance { get { return UIManager.inst != null ? UIManager.inst : (UIManager.inst = FindObjectOfType<UIManager>()); } }
	public static UIManager instance { get { return UIManager.Instance; } }

	public UIWindow taxmanGameplayWindow;
	[Tooltip("The window shown after a manual save from the pause menu")]
	public UIWindow titleWindow;
	public float _fadeTimingSpeedUp = 1f;
	public float _minimumTimeUnscaled;
	public bool _checkControllerType;
	public bool holdForText;
	public int _holdFocusFrame = -1;
	public GameObject _mouseObject;
	public bool _devFeatures;

	[Header("Option Texts Kept In Their Own Font")]
	public Text fontButtonText;
	public Text fontClassicUIText;
	public Text dockedHUDButtonText;
	public Text floatingHUDButtonText;
	public Text tutorialAssistText;
	public Text fontText;
	public Text optionResetToDefaultText;

	public float _actualUIFadeInUnscaledTime { get { return this.UIWindowFadeInTime; } }
	public UIWindow currentWindow { get { return this.PeekAtFocusStack(); } }
	// The prompt that asks the player before a change (the question dialog).
	public QuestionDlg _prompt { get { return this._questionDialog; } }

	// The pointer that windows carry under them while they are open.
	public GameObject _mouse
	{
		get
		{
			if (this._mouseObject == null)
			{
				this._mouseObject = new GameObject("Mouse");
				this._mouseObject.transform.SetParent(this.transform, false);
			}
			return this._mouseObject;
		}
	}

	public bool MenuIsOpened
	{
		get { return this.TopInteractableWindow() != null; }
	}

	// The window that opened this frame does not take this frame's input.
	public void HoldFocusForFrame()
	{
		this._holdFocusFrame = Time.frameCount;
	}

	public void AddToStack(UIWindow inWindow)
	{
		this.EnsureWindowLists();
		if (!this._uiWindows.Contains(inWindow))
			this._uiWindows.Add(inWindow);
		this._focusOrderStack.Remove(inWindow);
		inWindow._isOpen = true;
		if (!inWindow.fadeInOnEnable)
			inWindow.CanvasGroup.alpha = 1f;
		if (!inWindow.gameObject.activeSelf)
			inWindow.gameObject.SetActive(true);
		// A window that is only shown (a HUD, a message) leaves the other windows focused.
		if (inWindow.isWindowInteractable)
			this.UnFocusOtherWindows(inWindow);
		else if (!this._focusOrderStack.Contains(inWindow))
			this._focusOrderStack.Add(inWindow);
		inWindow.SetFocused();
		inWindow.OnWindowOpen();
	}

	// The window lists as Init makes them, for windows that open before the manager has run its set up.
	public void EnsureWindowLists()
	{
		if (this._focusOrderStack == null)
			this._focusOrderStack = new System.Collections.Generic.List<UIWindow>();
		if (this._uiWindows == null)
		{
			this._uiWindows = new System.Collections.Generic.List<UIWindow>();
			foreach (UIWindow window in this.windowLayerOrder ?? new UIWindow[0])
				if (window != null)
					this._uiWindows.Add(window);
			foreach (UIWindow window in this.GetComponentsInChildren<UIWindow>(true))
				if (!this._uiWindows.Contains(window))
					this._uiWindows.Add(window);
		}
	}

	public void EnableInteractable()
	{
		UIWindow top = this.TopInteractableWindow();
		if (top != null)
			top.EnableInteraction(true);
	}

	public UIWindow TopInteractableWindow()
	{
		if (this._focusOrderStack == null)
			return null;
		for (int i = this._focusOrderStack.Count - 1; i >= 0; i--)
		{
			UIWindow window = this._focusOrderStack[i];
			if (window != null && window.IsOpen && window.isWindowInteractable)
				return window;
		}
		return null;
	}

	// The top open interactable window gets the controls; true when it used them.
	public bool ProcessWindowInput()
	{
		if (Controls.Inst == null || !Controls.Inst.initialized || this._holdFocusFrame == Time.frameCount)
			return false;
		UIWindow top = this.TopInteractableWindow();
		return top != null && !top.inTransition && top.ProcessInput(Controls.Inst);
	}

	// "Close" closes every open menu; another name toggles the window of that name (its object's or its type's).
	public void ToggleMenu(string inMenu, int inIndex)
	{
		if (inMenu == "Close")
		{
			UIWindow top;
			while ((top = this.TopInteractableWindow()) != null)
				top.Close(true, false);
			return;
		}
		this.EnsureWindowLists();
		UIWindow window = this._uiWindows.Find(w => w != null && (w.name == inMenu || w.GetType().Name == inMenu));
		if (window == null)
			return;
		if (window.IsOpen)
			window.Close(false, true);
		else
			window.Open();
	}

	// A stat ring's size follows the value (the ring's radius, which its mesh is rebuilt from).
	public void UpdateMaterialWheelMesh(WheelMesh inWheelMesh, float inValue)
	{
		if (inWheelMesh != null)
			inWheelMesh.radius = inValue;
	}

	// Shows or hides the in game HUD.
	public void VisualizeHUD()
	{
		if (this._inGameHUD != null)
			this._inGameHUD.gameObject.SetActive(!this._inGameHUD.gameObject.activeSelf);
	}

	public void EnableDevFeatures(bool inEnable)
	{
		this._devFeatures = inEnable;
	}

	// Opens the given window over the current one, which stays open below it; a plain component is shown.
	public void SwitchWindow(MonoBehaviour inWindow)
	{
		if (inWindow == null)
			return;
		UIWindow window = inWindow as UIWindow;
		if (window != null)
			window.Open();
		else
			inWindow.gameObject.SetActive(true);
	}
}

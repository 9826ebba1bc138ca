/*
 * Base behaviour for a UI window that joins the shared UIManager's stack when opened, can fade its
 * CanvasGroup in on unscaled time, and chooses what a controller should select when the window
 * gains focus. Awake caches the manager, runs AwakeCall and then Close, so a window stays closed
 * until Open runs, which OnEnable does only when windowStartsActive is set. Focus goes through
 * EnsureSelectable, which tries the remembered selection, then the first usable default, then the
 * first interactable child, then an explicit empty selection. ProcessInput turns Cancel into Back.
 */
using TalneRex.Data;
using TalneRex.SaveSystem;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TalneRex.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public abstract partial class UIWindow : MonoBehaviour
    {
        #region Property

        /// <summary>
        /// Looked up once with GetComponent and cached in _graphicRaycaster; later reads reuse the
        /// cached component.
        /// </summary>
        public GraphicRaycaster GraphicRaycaster
        {
            get
            {
                if (_graphicRaycaster == null)
                {
                    _graphicRaycaster = GetComponent<GraphicRaycaster>();
                }
                return _graphicRaycaster;
            }
        }

        public CanvasGroup CanvasGroup
        {
            get
            {
                if (_canvasGroup == null)
                {
                    _canvasGroup = GetComponent<CanvasGroup>();
                }
                return _canvasGroup;
            }
        }

        public Selectable[] defaultControllerSelectable;
        public bool allowBackToPreviousFocusedOnCancel;
        [Tooltip("When we are not select selectable object under this window. We will use defaultControllerSelectable")]
        public bool autoReselectDefaultForController;
        [Tooltip("When we are not able to find the default selectable, we will set it to nothing")]
        public bool allowNullSelectable;
        public bool windowStartsActive = false;
        public bool closeDropdownsOnEnable = false;
        [Tooltip("Is this window interactable or just for display")]
        public bool isWindowInteractable = false;
        [Tooltip("Fades in the UIWindow")]
        public bool fadeInOnEnable = false;
        [Tooltip("Override the UIManager time for fading in on enable, less than or equal to 0 will not override")]
        public float overrideFadeInOnEnableTime = 0;
        [Tooltip("If this is more than 0, then we will use this time to fade out this window.")]
        public float fadeOutTime = 0;

        #endregion

        #region Fields

        public UIManager _uiMgr;
        public Tweener _fadeTweener;
        public bool _alreadyRemoveFocus = false;
        public GameObject _lastControllerSelectedGameObject;
        public GraphicRaycaster _graphicRaycaster;
        public CanvasGroup _canvasGroup;
        public InputIconManager _inputIconManager;

        #endregion

        #region Methods

        /// <summary>
        /// Close runs last, after AwakeCall, so every window begins closed no matter how it is set
        /// up in the scene.
        /// </summary>
        public virtual void Awake()
        {
            _uiMgr = UIManager.Instance;
            AwakeCall();
            Close();
        }

        public virtual void OnEnable()
        {
            // The shared mouse object is moved under this window's transform; a window named
            // "InvincibilityManager" sends it to the UIManager's parent instead.
            UIManager.Instance._mouse.transform.SetParent(transform);
            if(transform.name == "InvincibilityManager")
                UIManager.Instance._mouse.transform.SetParent(UIManager.Instance.transform.parent);

            if (!_uiMgr)
                _uiMgr = UIManager.Instance;
            if(windowStartsActive)
                Open();

            // Interaction is switched off here and only switched back on in Open, so an
            // interactive window that is enabled but not opened ignores input.
            if(isWindowInteractable)
                EnableInteraction(false);

            if(closeDropdownsOnEnable)
                H.CloseAllDropDowns();
        }

        public virtual void Open()
        {
            // Moving to the last sibling makes this window draw above its siblings.
            transform.SetAsLastSibling();
            if (_uiMgr)
            {
                // Focus is held for a frame before the window is pushed onto the stack.
                _uiMgr.HoldFocusForFrame();
                _uiMgr.AddToStack(this);

                UIManager.Instance._mouse.transform.SetParent(transform);
                if(transform.name == "InvincibilityManager")
                    UIManager.Instance._mouse.transform.SetParent(UIManager.Instance.transform.parent);
            }

            if (isWindowInteractable)
                EnableInteraction(true);

            if (fadeInOnEnable)
            {
                // A running fade is killed first so two tweens never drive the same alpha.
                if (_fadeTweener.IsActive())
                    _fadeTweener.Kill();

                CanvasGroup.alpha = 0f;
                // Example: a base time of 0.3 with no override and a speed-up of 0.5 gives 0.15;
                // with a minimum of 0.2 the fade lasts 0.2.
                float duration = _uiMgr._actualUIFadeInUnscaledTime;

                if (overrideFadeInOnEnableTime > 0)
                    duration = overrideFadeInOnEnableTime;

                duration *= _uiMgr._fadeTimingSpeedUp;
                duration = Mathf.Max(duration, _uiMgr._minimumTimeUnscaled);
                // SetUpdate(true) runs the tween on unscaled time, so it still plays while the
                // time scale is 0; OnKill clears the field so IsActive and KillTween see no tween
                // afterwards.
                _fadeTweener = _canvasGroup.DOFade(1f, duration).SetUpdate(true).OnKill(() => _fadeTweener = null);
            }
        }

        /// <summary>
        /// Forwards to the two-argument overload with false first, passing the stack flag through.
        /// </summary>
        public virtual void Close(bool inRemoveFromStack = false)
        {
            Close(false, inRemoveFromStack);
        }

        /// <summary>
        /// Returns the first entry in array order that is non-null, active in the hierarchy, and
        /// whose ancestors up to and including the nearest UIWindow are active; returns null when
        /// none qualify or the array is empty.
        /// </summary>
        public Selectable GetHighestPriorityDefaultSelectable()
        {
            if(defaultControllerSelectable == null ||
               defaultControllerSelectable.Length <= 0)
                return null;

            for (int i = 0; i < defaultControllerSelectable.Length; ++i)
            {
                var selectable = defaultControllerSelectable[i];

                bool enabled = true;

                if (selectable == null)
                    continue;

                if (!selectable.transform.gameObject.activeInHierarchy)
                    enabled = false;

                var parent = selectable.transform.parent;
                // The walk stops at the first ancestor carrying a UIWindow, so parents above that
                // window are not checked.
                while (parent != null)
                {
                    if (parent.TryGetComponent(out UIWindow window))
                    {
                        if (!window.gameObject.activeInHierarchy)
                            enabled = false;
                        break;
                    }

                    if (!parent.gameObject.activeInHierarchy)
                        enabled = false;

                    parent = parent.parent;
                }

                if (enabled)
                    return selectable;
            }
            return null;
        }
        
        public void SelectSelectable(Selectable inSelectable)
        {
            H.SetEventSystemObject(inSelectable.gameObject);
        }

        public void SelectSelectable(GameObject inSelectable)
        {
            H.SetEventSystemObject(inSelectable);
        }

        public virtual void Focus()
        {

            // Passing null means a remembered selection is always restored first, since null never
            // equals this window.
            EnsureSelectable(null);
            _uiMgr.HoldFocusForFrame();
            _alreadyRemoveFocus = false;
        }

        public void RemovedFromStack()
        {
            // Marks focus as removed after the manager re-enables interaction.
            _uiMgr.EnableInteractable();
            _alreadyRemoveFocus = true;
        }

        public void KillTween()
        {
            // Only a tween that is still playing is killed.
            if (_fadeTweener != null && _fadeTweener.IsPlaying())
                _fadeTweener.Kill();
        }

        public virtual void OnDisable()
        {
            // The fade is stopped before Close so it cannot keep changing alpha on a disabled
            // window.
            KillTween();
            Close();

            H.ResetCursor();
        }

        public virtual void Back()
        {
            Close(false, true);
        }

        public void PlayClickSound()
        {
            Manager.SoundManager.Instance.PlayUIMoveCursorClip();
        }

        public void PlayHighlightSound(bool inHighlight)
        {
            if (!inHighlight)
                return;
            Manager.SoundManager.Instance.PlayUIMoveCursorClip();
        }

        public InputIconManager InputIconManagerInstance
        {
            get
            {
                if (_inputIconManager == null)
                {
                    _inputIconManager = GetComponentInChildren<InputIconManager>();

                }
                return _inputIconManager;
            }
        }

        public bool EnsureSelectable(UIWindow inTopFocus)
        {
            // When this window is itself the top focus, the remembered selection is skipped and
            // defaults are chosen again.
            if (_lastControllerSelectedGameObject != null && inTopFocus != this)
            {
                SelectSelectable(_lastControllerSelectedGameObject);
                return true;
            }

            if (defaultControllerSelectable != null)
            {
                Selectable defaultSelectable = GetHighestPriorityDefaultSelectable();
                if (defaultSelectable != null)
                {
                    if (defaultSelectable.IsInteractable())
                    {
                        SelectSelectable(defaultSelectable.gameObject);
                        return true;
                    }
                }
            }

            // Falls back to the first Selectable found in this window or its children.
            Selectable s = GetComponentInChildren<Selectable>();
            if (s != null && s.IsInteractable())
            {
                SelectSelectable(s);
                return true;
            }

            // Clearing the selection counts as success only when defaults are configured and
            // allowNullSelectable is set; otherwise false tells the caller nothing was selected.
            if (defaultControllerSelectable.Length > 0 && allowNullSelectable)
            {
                H.SetEventSystemObject(null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the input was consumed; subclasses can override to handle more
        /// controls.
        /// </summary>
        public virtual bool ProcessInput(Controls inControl)
        {
            if (inControl.UIAction.Cancel.WasPressed)
            {
                Back();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Public hook that runs the close logic from outside the window.
        /// </summary>
        public void OnWindowClose()
        {
            CloseCall();
        }

        /// <summary>
        /// Public hook that runs the open logic from outside the window.
        /// </summary>
        public void OnWindowOpen()
        {
            OpenCall();
        }

        #endregion
    }
}

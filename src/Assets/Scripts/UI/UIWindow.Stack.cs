/*
 * Moves a window between focused, unfocused and closed states, with CanvasGroup settings following
 * focus. SetFocused enables interaction for interactable windows and calls Focus. SetNotFocused
 * remembers the selection inside the window and disables interaction. Close clears the open and
 * focus flags and leaves _uiMgr's focus stack. It runs the close hook only when the window was
 * open, then hides the object, either at once or after an unscaled fade that is undone if the
 * window reopens meanwhile.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalneRex.UI
{
    // Open, focused and closed states of a window; UIManager keeps the stack of open windows.
    public abstract partial class UIWindow
    {
        public enum FocusType
        {
            NotFocused,
            Focused
        }

        public FocusType focusType = FocusType.NotFocused;
        public bool _isOpen;
        [Tooltip("Set once the window has run its first set up")]
        public bool _initialize;
        public bool isActive;
        [Tooltip("While in transition (a scene loading behind it) the window takes no input")]
        public bool inTransition;

        public bool IsOpen => _isOpen;

        /// <summary>
        /// Touches only CanvasGroup.interactable and leaves blocksRaycasts as it was, unlike
        /// EnableInteraction, which sets both.
        /// </summary>
        public bool interactable
        {
            get => CanvasGroup.interactable;
            set => CanvasGroup.interactable = value;
        }

        protected virtual void AwakeCall() { }
        protected virtual void OpenCall() { }
        protected virtual void CloseCall() { }

        public void EnableInteraction(bool inEnable)
        {
            CanvasGroup.interactable = inEnable;
            CanvasGroup.blocksRaycasts = inEnable;
        }

        public void SetFocused()
        {
            // defaultControllerSelectable is never null after focusing, because a missing array
            // becomes an empty one.
            if (defaultControllerSelectable == null)
                defaultControllerSelectable = new Selectable[0];
            focusType = FocusType.Focused;
            // Interaction is switched only for windows marked isWindowInteractable; others keep
            // their CanvasGroup settings.
            if (isWindowInteractable)
                EnableInteraction(true);
            Focus();
        }

        // Remembers what was selected in this window, to select it again when the window gets the focus back.
        public void SetNotFocused()
        {
            // Returns early when already unfocused, so a second call cannot overwrite the
            // remembered selection.
            if (focusType == FocusType.NotFocused)
                return;
            focusType = FocusType.NotFocused;
            EventSystem es = EventSystem.current;
            // Only a selection inside this window's own hierarchy is stored. When something
            // elsewhere is selected, the earlier remembered object is kept.
            if (es != null && es.currentSelectedGameObject != null && es.currentSelectedGameObject.transform.IsChildOf(transform))
                _lastControllerSelectedGameObject = es.currentSelectedGameObject;
            if (isWindowInteractable)
                EnableInteraction(false);
        }

        // Leaves the stack (focusing the window below when inRemoveFromStack) and hides, after fadeOutTime unless immediate.
        // A window that starts active stays shown until it has been opened once.
        public virtual void Close(bool inImmediate, bool inRemoveFromStack)
        {
            // Captured before clearing, because the close hook and the stay-shown rule below both
            // depend on whether the window was open when Close began.
            bool wasOpen = _isOpen;
            _isOpen = false;
            isActive = false;
            focusType = FocusType.NotFocused;
            // Only a window that is on the focus stack leaves it and gets RemovedFromStack.
            if (_uiMgr != null && _uiMgr._focusOrderStack != null && _uiMgr._focusOrderStack.Contains(this))
            {
                _uiMgr.RemvoeFromFocusStack(this, inRemoveFromStack);
                RemovedFromStack();
            }
            if (wasOpen)
                OnWindowClose();

            // Nothing to hide when already inactive. A window that starts active but was never
            // opened stays visible, so the first Close on it leaves it shown.
            if (!gameObject.activeSelf || (windowStartsActive && !wasOpen))
                return;
            // Fades only with a positive fadeOutTime, a non-immediate close and an object active
            // in the hierarchy; otherwise it hides at once.
            if (fadeOutTime > 0f && !inImmediate && gameObject.activeInHierarchy)
            {
                KillTween();
                // SetUpdate(true) runs the fade on unscaled time, so it completes even when time
                // scale is zero.
                _fadeTweener = CanvasGroup.DOFade(0f, fadeOutTime).SetUpdate(true).OnComplete(() =>
                {
                    // Checks _isOpen again because the window may have been opened during the
                    // fade, and then it stays active.
                    if (!_isOpen)
                        gameObject.SetActive(false);
                });
            }
            else
                gameObject.SetActive(false);
        }
    }
}

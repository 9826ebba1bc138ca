/*
 * Toggle subclass that always tints all child graphics and an optional secondary graphic from its
 * own colors, and drives animator triggers. It raises onHighlighted, passing itself, each time it
 * becomes highlighted or selected. The override never calls the base Toggle transition, and
 * applyColorToChildren is not read here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalneRex.UI
{
    public class MultiImageToggle : Toggle
    {
        public bool Highlighted => _highlighted;
        public bool applyColorToChildren;
        public UnityEventMultiImageToggle onHighlighted;

        public UnityEngine.UI.Graphic[] Graphics
        {
            get
            {
                if (m_graphics == null)
                {
                    m_graphics = GetComponentsInChildren<Graphic>(true);
                }
                return m_graphics;
            }
        }

        public bool _highlighted;

        public UnityEngine.UI.Graphic[] m_graphics;

        public Graphic secondaryGraphic;
        public Color secondaryNormalColor;
        public Color secondaryHighlightedColor;
        public Color secondaryPressedColor;
        public Color secondarySelectedColor;
        public Color secondaryDisabledColor;
        public string _animatorTrigger;


        /// <summary>
        /// Colors are applied whether or not applyColorToChildren is set. Selected counts as
        /// highlighted for the notice.
        /// </summary>
        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            if (!gameObject.activeInHierarchy)
                return;

            SetHighlighted(state == SelectionState.Highlighted || state == SelectionState.Selected);

            var _color = Color.white;
            string _trigger = string.Empty;

            switch (state)
            {
                case Selectable.SelectionState.Disabled:
                    _color = colors.disabledColor;
                    break;
                case Selectable.SelectionState.Highlighted:
                    _color = colors.highlightedColor;
                    break;
                case Selectable.SelectionState.Normal:
                    _color = colors.normalColor;
                    break;
                case Selectable.SelectionState.Pressed:
                    _color = colors.pressedColor;
                    break;
                case Selectable.SelectionState.Selected:
                    _color = colors.selectedColor;
                    break;
            }

            // Every child graphic fades to the main color times colorMultiplier, but only when a
            // targetGraphic is assigned.
            if (targetGraphic != null)
                ColorTween(_color * colors.colorMultiplier, instant);

            if (secondaryGraphic != null)
            {
                switch (state)
                {
                    case Selectable.SelectionState.Disabled:
                        _color = secondaryDisabledColor;
                        break;
                    case Selectable.SelectionState.Highlighted:
                        _color = secondaryHighlightedColor;
                        break;
                    case Selectable.SelectionState.Normal:
                        _color = secondaryNormalColor;
                        break;
                    case Selectable.SelectionState.Pressed:
                        _color = secondaryPressedColor;
                        break;
                    case Selectable.SelectionState.Selected:
                        _color = secondarySelectedColor;
                        break;
                }

                // Secondary colors are converted to linear space before fading; the main colors
                // are not.
                ColorTween(_color.linear, instant, secondaryGraphic);
            }

            if (animator != null)
            {
                switch (state)
                {
                    case Selectable.SelectionState.Disabled:
                        _trigger = animationTriggers.disabledTrigger;
                        break;

                    case Selectable.SelectionState.Highlighted:
                        _trigger = animationTriggers.highlightedTrigger;
                        break;

                    case Selectable.SelectionState.Normal:
                        _trigger = animationTriggers.normalTrigger;
                        break;

                    case Selectable.SelectionState.Pressed:
                        _trigger = animationTriggers.pressedTrigger;
                        break;

                    // Selected has its own trigger here, separate from highlighted.
                    case Selectable.SelectionState.Selected:
                        _trigger = animationTriggers.selectedTrigger;
                        break;
                }

                // Repeating the last trigger stops here. Otherwise the normal trigger is set
                // first, then the state's trigger, which is remembered; for the Normal state both
                // calls set the same trigger.
                if (_trigger == _animatorTrigger)
                    return;

                animator.SetTrigger(animationTriggers.normalTrigger);
                animator.SetTrigger(_trigger);
                _animatorTrigger = _trigger;
            }
        }
        
        public void ColorTween(Color targetColor, bool instant, Graphic graphic)
        {
            if (graphic == null)
                return;
            graphic.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
        }

        /// <summary>
        /// Fades every graphic in Graphics, which can include the target graphic itself; nothing
        /// happens when no target graphic is assigned.
        /// </summary>
        public void ColorTween(Color targetColor, bool instant)
        {
            if (targetGraphic == null)
                return;
            foreach (var _graphic in Graphics)
            {
                _graphic.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
            }
        }

        /// <summary>
        /// Creates the event the first time it is read, so SetHighlighted can always invoke it.
        /// </summary>
        public UnityEventMultiImageToggle OnHighlighted => onHighlighted ?? (onHighlighted = new UnityEventMultiImageToggle());

        // Tells the listeners when the toggle gets the highlight.
        public void SetHighlighted(bool inHighlighted)
        {
            if (_highlighted == inHighlighted)
                return;
            _highlighted = inHighlighted;
            // Losing the highlight only updates the flag without invoking, so the next gain is
            // reported again.
            if (inHighlighted)
                OnHighlighted.Invoke(this);
        }
    }

    [System.Serializable]
    public class UnityEventMultiImageToggle : UnityEngine.Events.UnityEvent<MultiImageToggle> { }
}

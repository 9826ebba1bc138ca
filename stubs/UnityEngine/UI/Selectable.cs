// Stand-in for UnityEngine.UI: Selectable (states, transitions, navigation), Button, Toggle, ToggleGroup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public bool wrapAround { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f), pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
            selectedColor = new Color(0.96f, 0.96f, 0.96f, 1f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f
        };
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite selectedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    [Serializable]
    public class AnimationTriggers
    {
        public string normalTrigger { get; set; } = "Normal";
        public string highlightedTrigger { get; set; } = "Highlighted";
        public string pressedTrigger { get; set; } = "Pressed";
        public string selectedTrigger { get; set; } = "Selected";
        public string disabledTrigger { get; set; } = "Disabled";
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        static readonly List<Selectable> s_Selectables = new List<Selectable>();
        /// <summary>
        /// In this stub the registry is also emptied on every EngineLoop reset, which Unity's
        /// Selectable does not have; in Unity an entry leaves the list only through OnDisable.
        /// </summary>
        static Selectable() { EngineLoop.AddReset(() => s_Selectables.Clear()); }
        public static Selectable[] allSelectablesArray => s_Selectables.ToArray();
        public static int allSelectableCount => s_Selectables.Count;

        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        public Navigation navigation { get; set; } = Navigation.defaultNavigation;
        public Transition transition { get; set; } = Transition.ColorTint;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public SpriteState spriteState { get; set; }
        public AnimationTriggers animationTriggers { get; set; } = new AnimationTriggers();
        public Graphic targetGraphic { get => m_TargetGraphic; set { m_TargetGraphic = value; DoStateTransition(currentSelectionState, true); } }
        public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }
        public Animator animator => GetComponent<Animator>();
        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
                DoStateTransition(currentSelectionState, false);
            }
        }

        protected bool isPointerInside { get; set; }
        protected bool isPointerDown { get; set; }
        protected bool hasSelection { get; set; }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (isPointerDown) return SelectionState.Pressed;
                if (hasSelection) return SelectionState.Selected;
                if (isPointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        public virtual bool IsInteractable() => m_Interactable && CanvasGroup.AllowsInteraction(transform);

        public override void OnEnable()
        {
            base.OnEnable();
            if (!s_Selectables.Contains(this)) s_Selectables.Add(this);
            var es = EventSystem.current;
            hasSelection = es != null && es.currentSelectedGameObject == gameObject;
            isPointerDown = false;
            DoStateTransition(currentSelectionState, true);
        }

        public override void OnDisable()
        {
            s_Selectables.Remove(this);
            InstantClearState();
            base.OnDisable();
        }

        protected virtual void InstantClearState()
        {
            isPointerInside = isPointerDown = hasSelection = false;
            switch (transition)
            {
                case Transition.ColorTint: StartColorTween(Color.white, true); break;
                case Transition.SpriteSwap: DoSpriteSwap(null); break;
                case Transition.Animation: TriggerAnimation(animationTriggers.normalTrigger); break;
            }
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (!gameObject.activeInHierarchy) return;
            var c = colors; var s = spriteState; var a = animationTriggers;
            Color tint; Sprite sprite; string trigger;
            switch (state)
            {
                case SelectionState.Highlighted: tint = c.highlightedColor; sprite = s.highlightedSprite; trigger = a.highlightedTrigger; break;
                case SelectionState.Pressed: tint = c.pressedColor; sprite = s.pressedSprite; trigger = a.pressedTrigger; break;
                case SelectionState.Selected: tint = c.selectedColor; sprite = s.selectedSprite; trigger = a.selectedTrigger; break;
                case SelectionState.Disabled: tint = c.disabledColor; sprite = s.disabledSprite; trigger = a.disabledTrigger; break;
                default: tint = c.normalColor; sprite = null; trigger = a.normalTrigger; break;
            }
            switch (transition)
            {
                case Transition.ColorTint: StartColorTween(tint * c.colorMultiplier, instant); break;
                case Transition.SpriteSwap: DoSpriteSwap(sprite); break;
                case Transition.Animation: TriggerAnimation(trigger); break;
            }
        }

        void StartColorTween(Color target, bool instant)
        {
            if (m_TargetGraphic != null) m_TargetGraphic.CrossFadeColor(target, instant ? 0f : colors.fadeDuration, true, true);
        }
        void DoSpriteSwap(Sprite sprite) { if (image != null) image.overrideSprite = sprite; }
        void TriggerAnimation(string trigger)
        {
            var anim = animator;
            if (anim == null || !anim.isActiveAndEnabled || anim.runtimeAnimatorController == null || string.IsNullOrEmpty(trigger)) return;
            var a = animationTriggers;
            foreach (var t in new[] { a.normalTrigger, a.highlightedTrigger, a.pressedTrigger, a.selectedTrigger, a.disabledTrigger }) anim.ResetTrigger(t);
            anim.SetTrigger(trigger);
        }

        protected void EvaluateAndTransitionToSelectionState() { if (IsActive() && IsInteractable()) DoStateTransition(currentSelectionState, false); }

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        // Automatic navigation: the nearest selectable whose centre lies in the direction, favouring ones straight ahead.
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            // Unity's FindSelectable measures from the point on this selectable's rect edge in the
            // move direction. This stub measures from the rect's centre, or from the transform
            // position when there is no RectTransform.
            var from = Center(this);
            Selectable best = null; float bestScore = float.NegativeInfinity;
            foreach (var s in s_Selectables)
            {
                if (s == this || s == null || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
                var v = Center(s) - from;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0f) continue;
                float score = dot / v.sqrMagnitude;
                if (score > bestScore) { bestScore = score; best = s; }
            }
            return best;
        }
        static Vector3 Center(Selectable s) => s.transform is RectTransform rt ? rt.TransformPoint(rt.rect.center) : s.transform.position;

        Selectable Find(Selectable explicitTarget, Navigation.Mode axis, Vector3 localDir)
        {
            var nav = navigation;
            if (nav.mode == Navigation.Mode.Explicit) return explicitTarget;
            if ((nav.mode & axis) != 0) return FindSelectable(transform.rotation * localDir);
            return null;
        }
        public virtual Selectable FindSelectableOnLeft() => Find(navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left);
        public virtual Selectable FindSelectableOnRight() => Find(navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right);
        public virtual Selectable FindSelectableOnUp() => Find(navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up);
        public virtual Selectable FindSelectableOnDown() => Find(navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down);

        void Navigate(AxisEventData eventData, Selectable sel) { if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject; }

        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
                case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
                case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
                case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            var es = EventSystem.current;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && es != null) es.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
            EvaluateAndTransitionToSelectionState();
        }
        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            EvaluateAndTransitionToSelectionState();
        }
        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; EvaluateAndTransitionToSelectionState(); }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; EvaluateAndTransitionToSelectionState(); }
        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; EvaluateAndTransitionToSelectionState(); }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; EvaluateAndTransitionToSelectionState(); }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        void Press() { if (IsActive() && IsInteractable()) onClick.Invoke(); }

        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
            if (!IsActive() || !IsInteractable()) return;
            DoStateTransition(SelectionState.Pressed, false);
            StartCoroutine(FinishSubmit());
        }

        IEnumerator FinishSubmit()
        {
            for (float t = 0f; t < colors.fadeDuration; t += Time.unscaledDeltaTime) yield return null;
            DoStateTransition(currentSelectionState, false);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition { None, Fade }
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && IsActive()) { m_Group.RegisterToggle(this); if (m_IsOn) m_Group.NotifyToggleOn(this); }
                PlayEffect(true);
            }
        }

        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                // Switching off the group's last on toggle when switching off is not allowed turns
                // it back on and returns at once in this stub, with no effect and no
                // onValueChanged call. Unity's Toggle instead keeps it on, notifies the group, and
                // still invokes onValueChanged with true when callbacks are sent.
                if (m_IsOn) m_Group.NotifyToggleOn(this, sendCallback);
                else if (!m_Group.allowSwitchOff && !m_Group.AnyTogglesOn()) { m_IsOn = true; return; }
            }
            PlayEffect(toggleTransition == ToggleTransition.None);
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        void PlayEffect(bool instant)
        {
            if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
        }

        public override void OnEnable()
        {
            base.OnEnable();
            if (m_Group != null) { m_Group.RegisterToggle(this); if (m_IsOn) m_Group.NotifyToggleOn(this, false); }
            PlayEffect(true);
        }
        public override void OnDisable()
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            base.OnDisable();
        }

        void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) InternalToggle(); }
        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }
        protected readonly List<Toggle> m_Toggles = new List<Toggle>();

        protected override void Start() { EnsureValidState(); base.Start(); }
        public override void OnEnable() { EnsureValidState(); base.OnEnable(); }

        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            if (toggle == null || !m_Toggles.Contains(toggle)) throw new ArgumentException($"Toggle {toggle} is not part of ToggleGroup {this}");
            foreach (var t in m_Toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            }
        }

        public void EnsureValidState()
        {
            if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0) m_Toggles[0].isOn = true;
            var on = ActiveToggles().ToList();
            for (int i = 1; i < on.Count; i++) on[i].isOn = false;
        }

        public bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => m_Toggles.Where(t => t.isOn);
        public Toggle GetFirstActiveToggle() => m_Toggles.FirstOrDefault(t => t.isOn);

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (var t in m_Toggles.ToArray()) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
            m_AllowSwitchOff = old;
        }
    }
}

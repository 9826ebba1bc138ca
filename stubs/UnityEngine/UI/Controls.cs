// Stand-in for UnityEngine.UI: Slider, Scrollbar, ScrollRect, Dropdown, InputField.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    static class Axes
    {
        // Moves a handle/fill rect's anchors along one axis to span [min, max] (reversed when the direction runs backwards).
        public static void SetSpan(RectTransform rt, int axis, bool reverse, float min, float max)
        {
            if (rt == null) return;
            if (reverse) { float m = 1f - max; max = 1f - min; min = m; }
            var a = rt.anchorMin; a[axis] = min; rt.anchorMin = a;
            a = rt.anchorMax; a[axis] = max; rt.anchorMax = a;
        }
        // Where a screen point falls along one axis of a rect, 0..1.
        public static float Along(RectTransform rt, Vector2 screen, int axis, bool reverse)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, screen, null, out var p);
            var r = rt.rect;
            float t = r.size[axis] > 0f ? Mathf.Clamp01((p[axis] - r.min[axis]) / r.size[axis]) : 0f;
            return reverse ? 1f - t : t;
        }
    }

    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        public RectTransform fillRect, handleRect;
        [SerializeField] Direction m_Direction;
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] bool m_WholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();

        int axis => m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? 0 : 1;
        bool reverse => m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;

        public Direction direction { get => m_Direction; set { m_Direction = value; UpdateVisuals(); } }
        public float minValue { get => m_MinValue; set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value, true); UpdateVisuals(); } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value, true); UpdateVisuals(); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { if (m_WholeNumbers == value) return; m_WholeNumbers = value; Set(m_Value, true); UpdateVisuals(); } }
        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value, true); }
        public float normalizedValue
        {
            get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
            set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
        }

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        float Clamp(float input)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            return m_WholeNumbers ? Mathf.Round(v) : v;
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Clamp(input);
            if (m_Value == v) return;
            m_Value = v;
            UpdateVisuals();
            if (sendCallback) onValueChanged.Invoke(v);
        }

        void UpdateVisuals()
        {
            float n = normalizedValue;
            if (fillRect != null)
            {
                var img = fillRect.GetComponent<Image>();
                if (img != null && img.type == Image.Type.Filled) img.fillAmount = n;
                else Axes.SetSpan(fillRect, axis, reverse, 0f, n);
            }
            Axes.SetSpan(handleRect, axis, reverse, n, n);
        }

        public override void OnEnable() { base.OnEnable(); m_Value = Clamp(m_Value); UpdateVisuals(); }

        float step => m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f;
        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
            var d = eventData.moveDir;
            bool horiz = d == MoveDirection.Left || d == MoveDirection.Right;
            // along the slider's own axis a move changes the value; across it, it navigates
            if (d == MoveDirection.None || horiz != (axis == 0)) { base.OnMove(eventData); return; }
            bool up = d == MoveDirection.Right || d == MoveDirection.Up;
            Set(value + (up != reverse ? step : -step), true);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => eventData.useDragThreshold = false;
        /// <summary>
        /// The value jumps to wherever the pointer lies along the fill's parent rect. When a press
        /// lands on the handle, Unity's Slider keeps the handle's offset from the pointer so the
        /// handle does not jump, and this stub does not.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || eventData.button != PointerEventData.InputButton.Left) return;
            var area = fillRect != null && fillRect.parent is RectTransform fp ? fp : (RectTransform)transform;
            normalizedValue = Axes.Along(area, eventData.position, axis, reverse);
        }
        public override void OnPointerDown(PointerEventData eventData) { base.OnPointerDown(eventData); OnDrag(eventData); }
    }

    public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        public RectTransform handleRect;
        [SerializeField] Direction m_Direction;
        [SerializeField] float m_Value, m_Size = 0.2f;
        [SerializeField] int m_NumberOfSteps;
        public ScrollEvent onValueChanged = new ScrollEvent();

        int axis => m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? 0 : 1;
        bool reverse => m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;

        public Direction direction { get => m_Direction; set { m_Direction = value; UpdateVisuals(); } }
        public float size { get => m_Size; set { m_Size = Mathf.Clamp01(value); UpdateVisuals(); } }
        public int numberOfSteps { get => m_NumberOfSteps; set { m_NumberOfSteps = value; Set(m_Value, true); } }
        public float value
        {
            get { float v = m_Value; if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1); return v; }
            set => Set(value, true);
        }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        void Set(float input, bool sendCallback)
        {
            float old = value;
            m_Value = Mathf.Clamp01(input);
            if (old == value) return;
            UpdateVisuals();
            if (sendCallback) onValueChanged.Invoke(value);
        }

        void UpdateVisuals()
        {
            float start = value * (1f - m_Size);
            Axes.SetSpan(handleRect, axis, reverse, start, start + m_Size);
        }

        float step => m_NumberOfSteps > 1 ? 1f / (m_NumberOfSteps - 1) : 0.1f;
        public override void OnMove(AxisEventData eventData)
        {
            var d = eventData.moveDir;
            bool horiz = d == MoveDirection.Left || d == MoveDirection.Right;
            if (!IsActive() || !IsInteractable() || d == MoveDirection.None || horiz != (axis == 0)) { base.OnMove(eventData); return; }
            bool up = d == MoveDirection.Right || d == MoveDirection.Up;
            Set(value + (up != reverse ? step : -step), true);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => eventData.useDragThreshold = false;
        /// <summary>
        /// This is empty in this stub. Unity's Scrollbar records here where on the handle the
        /// pointer grabbed it.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || eventData.button != PointerEventData.InputButton.Left) return;
            // The pointer's place along the parent rect becomes the value directly, with no grab
            // offset and no allowance for the handle's size. Unity maps the pointer over only the
            // span the handle can travel, so the two differ more as size grows. Clicking the track
            // outside the handle does nothing here, while Unity pages the value toward the
            // pointer.
            var area = handleRect != null && handleRect.parent is RectTransform hp ? hp : (RectTransform)transform;
            value = Axes.Along(area, eventData.position, axis, reverse);
        }
    }

    // Scrolls its content inside the viewport; positions are worked out from the two rects, as in Unity.
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true, inertia = true;
        public MovementType movementType = MovementType.Elastic;
        public float elasticity = 0.1f, decelerationRate = 0.135f, scrollSensitivity = 1f, horizontalScrollbarSpacing, verticalScrollbarSpacing;
        /// <summary>
        /// These modes are only stored. This stub never hides a scrollbar or resizes the viewport,
        /// unlike Unity's AutoHide modes.
        /// </summary>
        public ScrollbarVisibility horizontalScrollbarVisibility, verticalScrollbarVisibility;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public Vector2 velocity { get; set; }
        [SerializeField] Scrollbar m_HorizontalScrollbar, m_VerticalScrollbar;
        Vector2 m_DragStartPointer, m_DragStartContent;
        bool m_Dragging;

        public Scrollbar horizontalScrollbar { get => m_HorizontalScrollbar; set => Wire(ref m_HorizontalScrollbar, value, SetHorizontalNormalizedPosition); }
        public Scrollbar verticalScrollbar { get => m_VerticalScrollbar; set => Wire(ref m_VerticalScrollbar, value, SetVerticalNormalizedPosition); }
        void Wire(ref Scrollbar field, Scrollbar value, UnityAction<float> call)
        {
            if (field != null) field.onValueChanged.RemoveListener(call);
            field = value;
            if (field != null && isActiveAndEnabled) { field.onValueChanged.AddListener(call); UpdateScrollbars(); }
        }

        protected RectTransform viewRect => viewport != null ? viewport : (RectTransform)transform;

        public override void OnEnable()
        {
            base.OnEnable();
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            UpdateScrollbars();
        }
        public override void OnDisable()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            m_Dragging = false; velocity = Vector2.zero;
            base.OnDisable();
        }

        // The content's rect in the view's local space.
        Rect ContentInView()
        {
            if (content == null) return default;
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
            foreach (var c in corners) { var p = viewRect.InverseTransformPoint(c); min = Vector2.Min(min, p); max = Vector2.Max(max, p); }
            return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
        }

        float GetNormalized(int axis)
        {
            var c = ContentInView(); var v = viewRect.rect;
            float extra = c.size[axis] - v.size[axis];
            if (extra <= 0f) return v.min[axis] > c.min[axis] ? 1f : 0f;
            return (v.min[axis] - c.min[axis]) / extra;
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (content == null) return;
            var c = ContentInView(); var v = viewRect.rect;
            float extra = c.size[axis] - v.size[axis];
            float wantMin = v.min[axis] - value * extra;
            float delta = wantMin - c.min[axis];
            if (Mathf.Abs(delta) <= 0.0001f) return;
            var d = Vector3.zero; d[axis] = delta;
            content.position += viewRect.TransformVector(d);
            Changed();
        }

        void Changed() { UpdateScrollbars(); onValueChanged.Invoke(normalizedPosition); }

        // Scrollbars show where the content is and how much of it the view shows (kept in step each LateUpdate, as in Unity).
        void UpdateScrollbars()
        {
            if (content == null) return;
            var c = ContentInView(); var v = viewRect.rect;
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.size = c.width > 0f ? Mathf.Clamp01(v.width / c.width) : 1f;
                m_HorizontalScrollbar.SetValueWithoutNotify(horizontalNormalizedPosition);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.size = c.height > 0f ? Mathf.Clamp01(v.height / c.height) : 1f;
                m_VerticalScrollbar.SetValueWithoutNotify(verticalNormalizedPosition);
            }
        }
        void LateUpdate() => UpdateScrollbars();

        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalizedPosition(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalizedPosition(value, 1); }
        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        void SetHorizontalNormalizedPosition(float value) => SetNormalizedPosition(value, 0);
        void SetVerticalNormalizedPosition(float value) => SetNormalizedPosition(value, 1);

        public virtual void StopMovement() => velocity = Vector2.zero;

        // Moves the content to an anchored position, kept inside the view unless movement is unrestricted.
        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (content == null) return;
            if (!horizontal) position.x = content.anchoredPosition.x;
            if (!vertical) position.y = content.anchoredPosition.y;
            if (position == content.anchoredPosition) return;
            content.anchoredPosition = position;
            // With any type but Unrestricted, the content is snapped back inside the view at once,
            // so Elastic acts like Clamped here. Unity lets Elastic content overshoot and springs
            // it back over time using elasticity. Velocity is never built up in this stub, so
            // inertia and decelerationRate have no effect.
            if (movementType != MovementType.Unrestricted)
                for (int axis = 0; axis < 2; axis++)
                {
                    float n = GetNormalized(axis);
                    if (n < 0f || n > 1f) SetNormalizedPosition(Mathf.Clamp01(n), axis);
                }
            Changed();
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            m_DragStartPointer = eventData.position;
            m_DragStartContent = content.anchoredPosition;
            m_Dragging = true;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            // The pointer's movement in screen pixels is added straight to anchoredPosition. Unity
            // first converts the pointer into the view's local space, so the two differ on a
            // scaled canvas.
            SetContentAnchoredPosition(m_DragStartContent + (eventData.position - m_DragStartPointer));
        }
        public virtual void OnEndDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false; }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || content == null) return;
            var delta = data.scrollDelta;
            delta.y *= -1f;
            if (vertical && !horizontal) { if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x; delta.x = 0f; }
            if (horizontal && !vertical) { if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y; delta.y = 0f; }
            SetContentAnchoredPosition(content.anchoredPosition + delta * scrollSensitivity);
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text { get; set; }
            public Sprite image { get; set; }
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public RectTransform template;
        public Text captionText, itemText;
        public Image captionImage, itemImage;
        public float alphaFadeSpeed = 0.15f;
        public DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;

        // Stand-in: no list objects are built; this says whether the list would be open.
        public bool IsExpanded { get; private set; }

        public List<OptionData> options { get => m_Options; set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); } }
        public int value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);

        void Set(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            var data = m_Options.Count > 0 && m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
            if (captionText != null) captionText.text = data?.text ?? "";
            if (captionImage != null) { captionImage.sprite = data?.image; captionImage.enabled = captionImage.sprite != null; }
        }

        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }

        public void Show() { if (IsActive() && IsInteractable()) IsExpanded = true; }
        public void Hide() => IsExpanded = false;
        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();
        public virtual void OnCancel(BaseEventData eventData) => Hide();
        public override void OnEnable() { base.OnEnable(); RefreshShownValue(); }
        public override void OnDisable() { Hide(); base.OnDisable(); }
    }

    // Text entry: while focused it takes the characters of Input.inputString each frame ('\b' deletes, '\n' ends the edit).
    public class InputField : Selectable, IUpdateSelectedHandler, ISubmitHandler, IPointerClickHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        public Text textComponent;
        public Graphic placeholder;
        public ContentType contentType = ContentType.Standard;
        public LineType lineType = LineType.SingleLine;
        public int characterLimit;
        public bool readOnly;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SubmitEvent onSubmit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] string m_Text = string.Empty;
        bool m_Focused;

        public bool isFocused => m_Focused;
        public string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);

        bool Accepts(char c)
        {
            // Unity's IntegerNumber and DecimalNumber accept '-' only as the first character, and
            // DecimalNumber accepts only one decimal separator. This stub accepts them anywhere
            // and any number of times. Name and EmailAddress get no checks here beyond the
            // line-break rule.
            switch (contentType)
            {
                case ContentType.IntegerNumber: case ContentType.Pin: return char.IsDigit(c) || c == '-';
                case ContentType.DecimalNumber: return char.IsDigit(c) || c == '-' || c == '.' || c == ',';
                case ContentType.Alphanumeric: return char.IsLetterOrDigit(c);
                default: return lineType != LineType.SingleLine || (c != '\n' && c != '\r');
            }
        }

        void SetText(string value, bool sendCallback)
        {
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (m_Text == value) return;
            m_Text = value;
            UpdateLabel();
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }

        void UpdateLabel()
        {
            if (textComponent != null) textComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
            if (placeholder != null) placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        public void ActivateInputField() { if (IsActive() && IsInteractable() && !readOnly) m_Focused = true; }
        public void DeactivateInputField() { if (!m_Focused) return; m_Focused = false; onEndEdit.Invoke(m_Text); }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }
        public virtual void OnSubmit(BaseEventData eventData) { if (!m_Focused) ActivateInputField(); }
        public override void OnDisable() { m_Focused = false; base.OnDisable(); }

        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            if (!m_Focused) return;
            var s = m_Text;
            // This stub has no caret or selection, so characters are always added at the end and
            // deleted from the end. Unity inserts and deletes at the caret and replaces a selected
            // range.
            foreach (char c in Input.inputString)
            {
                if (c == '\b') { if (s.Length > 0) s = s.Substring(0, s.Length - 1); }
                else if ((c == '\n' || c == '\r') && lineType != LineType.MultiLineNewline)
                {
                    SetText(s, true);
                    onSubmit.Invoke(m_Text);
                    DeactivateInputField();
                    return;
                }
                else if (Accepts(c)) s += c;
            }
            SetText(s, true);
            eventData.Use();
        }
    }
}

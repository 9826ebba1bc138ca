// Stand-in for UnityEngine: RectTransform, Canvas, CanvasGroup, CanvasRenderer, RenderMode, TextAnchor.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    // The rect is worked out as Unity does: the parent's rect spans the anchors, sizeDelta adds to it,
    // and anchoredPosition is the pivot's offset from the anchor point (kept in step with localPosition).
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f), m_SizeDelta = new Vector2(100f, 100f);

        Vector2 ParentSize() => parent is RectTransform p ? p.rect.size : Vector2.zero;

        Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p)) return Vector2.zero;
            var pr = p.rect;
            var a = new Vector2(Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            return new Vector2(pr.x + pr.width * a.x, pr.y + pr.height * a.y);
        }

        // A root screen-space canvas fills the screen; otherwise the size comes from the anchors and sizeDelta.
        Vector2 Size()
        {
            if (!(parent is RectTransform p))
            {
                var canvas = GetComponent<Canvas>();
                if (canvas != null && canvas.renderMode != RenderMode.WorldSpace)
                    return new Vector2(Screen.width, Screen.height) / (canvas.scaleFactor > 0f ? canvas.scaleFactor : 1f);
                return m_SizeDelta;
            }
            var ps = p.rect.size;
            return new Vector2(ps.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x, ps.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
        }

        public Rect rect { get { var s = Size(); return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y); } }

        public Vector2 anchoredPosition
        {
            get { var lp = localPosition; var r = AnchorReference(); return new Vector2(lp.x - r.x, lp.y - r.y); }
            set { var r = AnchorReference(); localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { var r = AnchorReference(); localPosition = new Vector3(r.x + value.x, r.y + value.y, value.z); }
        }

        // Changing anchors, pivot or size keeps anchoredPosition, as in Unity.
        void KeepPosition(System.Action change) { var ap = anchoredPosition; change(); anchoredPosition = ap; SendDimensionsChanged(); }
        void SendDimensionsChanged() { if (gameObject != null) gameObject.SendMessage("OnRectTransformDimensionsChange", SendMessageOptions.DontRequireReceiver); }

        public Vector2 anchorMin { get => m_AnchorMin; set => KeepPosition(() => m_AnchorMin = value); }
        public Vector2 anchorMax { get => m_AnchorMax; set => KeepPosition(() => m_AnchorMax = value); }
        public Vector2 pivot { get => m_Pivot; set => KeepPosition(() => m_Pivot = value); }
        public Vector2 sizeDelta { get => m_SizeDelta; set { m_SizeDelta = value; SendDimensionsChanged(); } }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set
            {
                var d = value - offsetMin;
                m_SizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
                SendDimensionsChanged();
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set
            {
                var d = value - offsetMax;
                m_SizeDelta += d;
                anchoredPosition += Vector2.Scale(d, m_Pivot);
                SendDimensionsChanged();
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize();
            int i = (int)axis;
            var sd = m_SizeDelta;
            sd[i] = size - ps[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            sizeDelta = sd;
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        public void ForceUpdateRectTransforms() { }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
            => ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var p) && rect.rect.Contains(p);

        // Screen-space overlay only: screen points are the canvas's world space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and the result is always true; Unity, given a camera, casts a
            // ray through the point onto the rect's plane and returns false when it misses.
            var p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            localPoint = new Vector2(p.x, p.y);
            return true;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public int sortingOrder, sortingLayerID, targetDisplay;
        public string sortingLayerName = "Default";
        public bool overrideSorting, pixelPerfect;
        public Camera worldCamera;
        public float scaleFactor = 1f, referencePixelsPerUnit = 100f, planeDistance = 100f;
        public bool isRootCanvas => rootCanvas == this;
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) root = c; }
                return root;
            }
        }
        /// <summary>
        /// This does nothing here, while Unity runs every pending layout and graphic rebuild at
        /// once.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        float m_Alpha = 1f;
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;

        // Whether the groups on this object and its parents let controls be used (Unity's rule).
        public static bool AllowsInteraction(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    // Holds the colour that Graphic cross-fades drive (Unity keeps it apart from Graphic.color).
    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        public bool cull;
        public Color GetColor() => m_Color;
        public void SetColor(Color color) => m_Color = color;
        public float GetAlpha() => m_Color.a;
        public void SetAlpha(float alpha) => m_Color.a = alpha;
        /// <summary>
        /// This does nothing here, while Unity clears the mesh and materials the renderer holds.
        /// </summary>
        public void Clear() { }
    }
}

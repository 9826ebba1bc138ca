// Stand-in for UnityEngine.UI: Graphic, MaskableGraphic, Image, RawImage, Text, GraphicRaycaster, masks and layout components.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        // Cross-fades run over frames (scaled or unscaled time) on the CanvasRenderer colour, as in Unity.
        sealed class Fade { public Graphic g; public Color from, to; public float duration, elapsed; public bool unscaled, alpha, rgb; }
        static readonly List<Fade> s_Fades = new List<Fade>();
        static Material s_DefaultMaterial;
        static Graphic()
        {
            EngineLoop.AddSystem(LoopPhase.Update, UpdateFades);
            EngineLoop.AddReset(() => s_Fades.Clear());
        }

        static void UpdateFades()
        {
            for (int i = s_Fades.Count - 1; i >= 0; i--)
            {
                var f = s_Fades[i];
                if (f.g == null) { s_Fades.RemoveAt(i); continue; }
                f.elapsed += f.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                float t = Mathf.Clamp01(f.elapsed / f.duration);
                f.g.ApplyFade(f, t);
                if (t >= 1f) s_Fades.RemoveAt(i);
            }
        }

        void ApplyFade(Fade f, float t)
        {
            var c = Color.Lerp(f.from, f.to, t);
            var cur = canvasRenderer.GetColor();
            if (!f.rgb) { c.r = cur.r; c.g = cur.g; c.b = cur.b; }
            if (!f.alpha) c.a = cur.a;
            canvasRenderer.SetColor(c);
        }

        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;
        RectTransform m_RectTransform;
        CanvasRenderer m_CanvasRenderer;

        public static Material defaultGraphicMaterial => s_DefaultMaterial ??= new Material(Shader.Find("UI/Default"));
        public virtual Material defaultMaterial => defaultGraphicMaterial;
        public virtual Color color { get => m_Color; set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Material material { get => m_Material != null ? m_Material : defaultMaterial; set { m_Material = value; SetMaterialDirty(); } }
        public virtual Material materialForRendering => material;
        /// <summary>
        /// This stub gives null, while Unity's Graphic gives a plain white texture.
        /// </summary>
        public virtual Texture mainTexture => null;
        public RectTransform rectTransform => m_RectTransform != null ? m_RectTransform : (m_RectTransform = GetComponent<RectTransform>());
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null) m_CanvasRenderer = GetComponent<CanvasRenderer>();
                if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                return m_CanvasRenderer;
            }
        }
        /// <summary>
        /// The depth is fixed at -1 here; in Unity it is the graphic's place in the canvas drawing
        /// order, and -1 only when the graphic is not drawn.
        /// </summary>
        public int depth => -1;

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        /// <summary>
        /// These dirty calls and Rebuild do nothing in this stub, so nothing is rebuilt; Unity
        /// queues the graphic for a layout or graphic rebuild before the canvas is drawn.
        /// </summary>
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        public virtual void Rebuild(CanvasUpdate update) { }

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            s_Fades.RemoveAll(x => x.g == this);
            var f = new Fade { g = this, from = canvasRenderer.GetColor(), to = targetColor, duration = duration, unscaled = ignoreTimeScale, alpha = useAlpha, rgb = useRGB };
            if (duration <= 0f || !isActiveAndEnabled) ApplyFade(f, 1f);
            else s_Fades.Add(f);
        }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);

        public override void OnDisable() { s_Fades.RemoveAll(x => x.g == this); base.OnDisable(); }
    }

    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender, MaxUpdateValue }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
        public bool isMaskingGraphic;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        [SerializeField] Sprite m_Sprite;
        Sprite m_OverrideSprite;
        float m_FillAmount = 1f;
        public Sprite sprite { get => m_Sprite; set { m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; set { m_OverrideSprite = value; SetAllDirty(); } }
        public Type type = Type.Simple;
        public FillMethod fillMethod = FillMethod.Radial360;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public bool fillClockwise = true, fillCenter = true, preserveAspect, useSpriteMesh;
        public int fillOrigin;
        public float pixelsPerUnitMultiplier = 1f, alphaHitTestMinimumThreshold;
        public override Texture mainTexture => overrideSprite != null ? overrideSprite.texture : null;
        /// <summary>
        /// This is always false here, while Unity reports true when the active sprite has a
        /// non-zero border.
        /// </summary>
        public bool hasBorder => false;
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set { m_Texture = value; SetMaterialDirty(); } }
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
        public override Texture mainTexture => m_Texture;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        public virtual string text { get => m_Text; set { m_Text = value ?? string.Empty; SetVerticesDirty(); } }
        public Font font;
        public int fontSize = 14, resizeTextMinSize = 10, resizeTextMaxSize = 40;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public float lineSpacing = 1f;
        public bool supportRichText = true, resizeTextForBestFit, alignByGeometry;
    }

    public class GraphicRaycaster : UIBehaviour
    {
        public enum BlockingObjects { None, TwoD, ThreeD, All }
        public bool ignoreReversedGraphics = true;
        public BlockingObjects blockingObjects = BlockingObjects.None;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour { public Vector4 padding; }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment = TextAnchor.UpperLeft;
        /// <summary>
        /// Both do nothing, so children are never placed; in Unity the layout groups set the
        /// children's positions and sizes along that axis.
        /// </summary>
        public void SetLayoutHorizontal() { }
        public void SetLayoutVertical() { }
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true, childForceExpandHeight = true, childControlWidth = true, childControlHeight = true, childScaleWidth, childScaleHeight, reverseArrangement;
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}

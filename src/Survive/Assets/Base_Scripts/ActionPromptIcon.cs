/*
 * Drives a UI action prompt made of an image and a text label. It caches its RectTransform on
 * first use. When text is set by key, it keeps the label's localization id in step with the shown
 * string.
 */
using DG.Tweening;
using TalneRex.UI;
using UnityEngine;
using UnityEngine.UI;

public class ActionPromptIcon : MonoBehaviour
{
    public Image image;
    public Image stopImage;
    public Text text;
    public UIOnEnableTweening uiOnEnableTweening;

    public RectTransform _cacheRectForm;
    public LocalizationText _localization;
    
    public RectTransform CacheRectForm
    {
        get
        {
            // The RectTransform is looked up once, on first access, and then reused.
            if (_cacheRectForm == null)
                _cacheRectForm = GetComponent<RectTransform>();
            return _cacheRectForm;
        }   
    }

    // The prompt's text; no text hides it.
    public string PromptText
    {
        get { return text.text; }
        set
        {
            text.text = value ?? "";
            text.enabled = !string.IsNullOrEmpty(value);
        }
    }

    public Graphic ActionGraphic => image;

    public void Awake()
    {
        // This must run before SetText, which writes to this reference.
        _localization = text.GetComponent<LocalizationText>();
    }

    public void SetText(string inText)
    {
        text.text = Localization.Get(inText);
        // The raw key is stored so the localization component knows which entry the label shows.
        _localization.id = inText;
    }
}

using DG.Tweening;
using UnityEngine;

// A full-screen overlay that fades in to cover the screen and out to show it again.
public class FullscreenFade : MonoBehaviour
{
    public enum FadeType { Black, White }

    public static FullscreenFade Instance;

    public UnityEngine.UI.Image image;
    public Color color = Color.black;
    public float alpha;
    public FadeType _fadeType;
    public Tween _tween;

    public void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    public void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    // Covers the screen over inTime seconds after inWaitTime, from clear unless it starts from the current alpha.
    public void FadeIn(float inTime, bool inStartWithCurrentAlpha, float inWaitTime = 0f, FadeType inFadeType = FadeType.Black)
    {
        _fadeType = inFadeType;
        color = inFadeType == FadeType.White ? Color.white : Color.black;
        if (!inStartWithCurrentAlpha)
            SetAlpha(0f);
        FadeTo(1f, inTime, inWaitTime);
    }

    public void FadeIn(float inTime, Color inColor)
    {
        color = inColor;
        FadeTo(1f, inTime, 0f);
    }

    // Shows the screen again over inTime seconds, from fully covered unless it starts from the current alpha.
    public void FadeOut(float inTime, bool inStartWithCurrentAlpha)
    {
        if (!inStartWithCurrentAlpha)
            SetAlpha(1f);
        FadeTo(0f, inTime, 0f);
    }

    public void SetState(bool inCovered)
    {
        _tween?.Kill();
        SetAlpha(inCovered ? 1f : 0f);
    }

    public void FadeTo(float inAlpha, float inTime, float inWaitTime)
    {
        _tween?.Kill();
        if (inTime <= 0f && inWaitTime <= 0f)
        {
            SetAlpha(inAlpha);
            return;
        }
        _tween = DOTween.To(() => alpha, SetAlpha, inAlpha, inTime).SetDelay(inWaitTime);
    }

    public void SetAlpha(float inAlpha)
    {
        alpha = inAlpha;
        if (image != null)
            image.color = new Color(color.r, color.g, color.b, inAlpha);
    }
}

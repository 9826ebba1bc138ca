/*
 * Drives one colour property of a renderer's material through DOTween. Each public entry point
 * picks a start and end colour and passes them to Tween, which builds a tween whose setter,
 * UpdateColor, writes each step into the material. DoFadeOut, and DoTweenColor when
 * useMatColorToStart is set, read the material's current colour first.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;

public class DoTweenMaterialColorProp : MonoBehaviour
{
    public string shaderProp;
    public Renderer targetRenderer;
    [ColorUsage(true, true, 0.0f, 8f,
        0.125f, 3f)] public Color startValue;
    [ColorUsage(true, true, 0.0f, 8f,
        0.125f, 3f)] public Color endValue;
    public float time;
    public bool ignoreTimeScale;
    public float delay;
    public Ease ease;

    public bool useMatColorToStart;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetTime(float inTime)
    {
        time = inTime;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DoTweenColor()
    {
        if (useMatColorToStart)
        {
            // This overwrites the stored startValue, so a later DoTweenColorReverse ends at the
            // colour read here.
            startValue = targetRenderer.material.GetColor(shaderProp);
        }

        Tween(startValue, endValue);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DoFadeOut()
    {
        startValue = targetRenderer.material.GetColor(shaderProp);
        endValue = startValue;
        // Only alpha changes, so RGB stays as read; endValue is overwritten as well.
        endValue.a = 0;
        Tween(startValue, endValue);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DoTweenColorReverse()
    {
        Tween(endValue, startValue);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Tween(Color insStartValue, Color inEndValue)
    {
        // The getter returns the captured insStartValue, so the tween begins at the passed colour,
        // not the material's current one.
        var tween = DOTween.To(() => insStartValue,
            UpdateColor, inEndValue, time);
        tween.SetUpdate(ignoreTimeScale);
        tween.SetDelay(delay);
        tween.SetEase(ease);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateColor(Color value)
    {
        targetRenderer.material.SetColor(shaderProp, value);
    }
}

/*
 * Tweens one renderer's material color with DOTween over time seconds. DoTweenColor animates
 * toward endValue and, when useMatColorToStart is set, first records the current color in
 * startValue, so that DoTweenColorReverse can animate back to it.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;

public class DoTweenMaterialColor : MonoBehaviour
{
    public Renderer targetRenderer;
    public Color startValue;
    public Color endValue;
    public float time;

    public bool useMatColorToStart;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DoTweenColor()
    {
        if (useMatColorToStart)
        {
            startValue = targetRenderer.material.color;
        }

        var tween = DOTween.To(() => targetRenderer.material.color,
            x => targetRenderer.material.color = x, endValue, time);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DoTweenColorReverse()
    {
        var tween = DOTween.To(() => targetRenderer.material.color,
            x => targetRenderer.material.color = x, startValue, time);
    }
}

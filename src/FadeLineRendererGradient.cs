/*
 * Between StartFade and StopFade, each LateUpdate shifts every alpha key of each listed
 * LineRenderer gradient by alphaPerSecond per second. Disabling or destroying the component ends
 * the fade.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class FadeLineRendererGradient : MonoBehaviour
{

    public LineRenderer[] targetRenderers;
    [Tooltip("Negative will fade out, Positive will fade in.")]
    public float alphaPerSecond;

    public bool _fading;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartFade()
    {
        _fading = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StopFade()
    {
        _fading = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        if (!_fading) return;
        
        foreach (var lineRenderer in targetRenderers)
        {
            // The gradient and its key array are copies, so the keys are edited and then written
            // back through both properties. For example, -0.5 at 0.02 s frames lowers alpha by
            // 0.01 per frame, so it goes from one to zero in two seconds and is then clamped
            // there.
            var gradient = lineRenderer.colorGradient;
            var alphaKeys = gradient.alphaKeys;
            for (var i = 0; i < alphaKeys.Length; i++)
            {
                alphaKeys[i].alpha =
                    Mathf.Clamp01(alphaKeys[i].alpha + alphaPerSecond * Time.deltaTime);
            }
            gradient.alphaKeys = alphaKeys;
            lineRenderer.colorGradient = gradient;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        StopFade();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        StopFade();
    }
}

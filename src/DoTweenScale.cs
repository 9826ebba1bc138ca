/*
 * Subclass of DoTweenBase. Its PerformTween animates trans.localScale from its current value to
 * endScale over the inherited time duration.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;

public class DoTweenScale : DoTweenBase
{
    public Transform trans;
    public Vector3 startScale;
    public Vector3 endScale;
    
    

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void PerformTween()
    {
        var tween = DOTween.To(() => trans.localScale,
            (x) => { trans.localScale = x; }, endScale, time);
    }
}

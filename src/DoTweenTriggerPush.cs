/*
 * Extends the scale tween so that a TriggerPush's minimum and maximum distances are tweened to
 * endMinDistance and endMaxDistance along with the scale, using the same time and ease. The
 * Obsolete attribute has its error flag set, so any code that references this type fails to
 * compile.
 */
using System;
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using Random = System.Random;

[Obsolete("No longer use, please use DoTweenTriggerHitOrGrab",true)]
public class DoTweenTriggerPush : DoTweenScale
{
    public TriggerPush triggerPush;
    public float startMinDistance;
    public float endMinDistance;
    public float startMaxDistance;
    public float endMaxDistance;
    public Tweener _minTweener;
    public Tweener _maxTweener;

    

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void PerformTween()
    {
        base.PerformTween();

        // Each distance tween reads and writes the TriggerPush fields through the getter and
        // setter methods below. SetUpdate(false) keeps it on scaled game time, so it stops
        // advancing while Time.timeScale is zero.
        _minTweener = DOTween.To(GetStartMinDistance, SetStartMinDistance, endMinDistance, time);
        _minTweener.SetUpdate(false);
        _minTweener.SetEase(ease);
        _maxTweener = DOTween.To(GetStartMaxDistance, SetStartMaxDistance, endMaxDistance, time);
        _maxTweener.SetUpdate(false);
        _maxTweener.SetEase(ease);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetStartMinDistance()
    {
        return triggerPush.m_MinDistance;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetStartMinDistance(float x)
    {
        triggerPush.m_MinDistance = x;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetStartMaxDistance()
    {
        return triggerPush.m_MaxDistance;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetStartMaxDistance(float x)
    {
        triggerPush.m_MaxDistance = x;
    }
}

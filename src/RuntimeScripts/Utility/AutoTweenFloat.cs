/*
 * Drives one float between a configured start and end with DOTween, keeping the live number in
 * value and at most one running tween in _tweener. InitTween snaps to start and pushes it through
 * the caller's setter. ToStart and ToEnd then tween toward start or end and forward every step to
 * that setter. AutoLerpTo is a separate path that tweens value toward any target and calls no
 * setter.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

namespace TalneRex.Utility
{
    [System.Serializable]
    public class AutoTweenFloat
    {
        [Tooltip("The start value")]
        public float start;
        [Tooltip("The end value. But if both start and end value are 0, then we will not use this at all.")]
        public float end;
        [Tooltip("How many seconds we want to lerp from start to end? 0 means we will change the value right away.")]
        public float duration;
        [Tooltip("What kind of curve we want to use to lerp the value")]
        public Ease ease;

        public Tween _tweener;
        public float value;

        #region Set/Get

        #endregion
        #region Public
        // Tweens the value from where it is to the target over the duration.
        public void AutoLerpTo(float inTarget, float inDuration)
        {
            // Killing the old tween first stops two tweens writing value at once; unlike TweenTo,
            // this path skips the both-zero check and ignores the duration field.
            if (_tweener != null)
                _tweener.Kill();
            _tweener = DOTween.To(() => value, v => value = v, inTarget, inDuration).SetEase(ease);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DestroyTween()
        {
            if (_tweener != null)
                _tweener.Kill();
            _tweener = null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ToStart(DOSetter<float> inSetter) { TweenTo(start, inSetter); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ToEnd(DOSetter<float> inSetter) { TweenTo(end, inSetter); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitTween(DOSetter<float> inSetter)
        {
            DestroyTween();
            value = start;
            inSetter(value);
        }

        public void TweenTo(float inTarget, DOSetter<float> inSetter)
        {
            // Both ends at 0 marks the tween as unused, so even a non-zero target is ignored, e.g.
            // start 0, end 0, TweenTo(5) leaves value alone.
            if (start == 0 && end == 0)
                return;
            DestroyTween();
            // A duration of 0 or below applies the target in one step, so the setter is called
            // exactly once.
            if (duration <= 0)
            {
                value = inTarget;
                inSetter(value);
                return;
            }
            // The getter reads value, so a tween starts from wherever a killed tween left off and
            // not from start, e.g. killed at 0.4 heading to 1, ToStart goes 0.4 to 0 over the full
            // duration.
            _tweener = DOTween.To(() => value, v => { value = v; inSetter(v); }, inTarget, duration).SetEase(ease);
        }
        #endregion
    }
}

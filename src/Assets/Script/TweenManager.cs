using System;
using DG.Tweening;

namespace TalneRex.Patterns
{
    // Tweens plain values for code that has no tween of its own.
    public class TweenManager
    {
        public static readonly TweenManager instance = new TweenManager();

        public Tween TweenFloat(float inFrom, float inTo, float inDuration, Action<float> inSetter)
        {
            float value = inFrom;
            return DOTween.To(() => value, v => { value = v; inSetter(v); }, inTo, inDuration);
        }
    }
}

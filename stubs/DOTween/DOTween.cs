// Stand-in for DOTween: DOTween, DOVirtual, the tween runner on the player loop, settings and control extensions.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            EngineLoop.AddSystem(LoopPhase.Update, UpdateAll);
            EngineLoop.AddReset(() => tweens.Clear());
        }

        static void UpdateAll()
        {
            foreach (var t in tweens.ToArray())
                if (t.active && t.parent == null) t.Tick(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
        }

        internal static T Add<T>(T t, float duration) where T : Tween
        {
            t.duration = Math.Max(0, duration);
            tweens.Add(t);
            return t;
        }

        internal static void Detach(Tween t) => tweens.Remove(t);

        internal static void KillTween(Tween t, bool complete)
        {
            if (!t.active) return;
            if (complete) t.CompleteNow();
            if (!t.active) return;
            t.active = false;
            tweens.Remove(t);
            t.onKill?.Invoke();
        }

        internal static TweenerCore<T, T, O> Make<T, O>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp) where O : struct
            => Add(new TweenerCore<T, T, O> { getter = getter, setter = setter, endValue = endValue, lerp = lerp }, duration);

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Make<float, FloatOptions>(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
        public static TweenerCore<double, double, NoOptions> To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
            => Make<double, NoOptions>(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Make<Vector3, VectorOptions>(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Make<Color, ColorOptions>(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);

        public static Sequence Sequence() => Add(new Sequence(), 0);
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate(x); }, to, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            // Changes the loops at any time here, even on a running tween, whereas DOTween ignores
            // SetLoops once the tween has started.
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.loopType = loopType;
            return t;
        }
        /// <summary>
        /// Takes effect on a running tween too, because refilling delayLeft makes Tick wait again,
        /// whereas DOTween ignores SetDelay once the tween has started.
        /// </summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = t.delayLeft = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Add(s.LastAppend, null, callback, true);
        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.Add(s.LastAppend + interval, null, null, true);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { if (t != null) DOTween.KillTween(t, complete); }
        public static void Pause(this Tween t) { if (t != null) t.playing = false; }
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing && !t.complete;
        public static float Duration(this Tween t, bool includeLoops = true)
            => t == null ? 0 : !includeLoops ? t.duration : t.FullDuration;
    }
}

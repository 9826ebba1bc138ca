// Stand-in for DOTween: Tween, Tweener, TweenerCore, Sequence and their time model.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        public object id, target;
        public TweenCallback onComplete, onKill, onUpdate, onStart, onStepComplete;
        internal float duration, delay, delayLeft, position;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal LoopType loopType;
        internal bool unscaled, autoKill = true, playing = true, started, complete;
        public bool active { get; internal set; } = true;
        internal Sequence parent;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal virtual void Startup() { }
        internal abstract void Apply(float k, int loop);

        internal bool TargetGone() => target is UnityEngine.Object o && o == null;

        internal void Tick(float dt)
        {
            if (!active || !playing || complete) return;
            if (TargetGone()) { DOTween.KillTween(this, false); return; }
            if (delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > 0) return;
                dt = -delayLeft; delayLeft = 0;
            }
            Seek(position + dt, true);
        }

        // Moves to a time in [0, FullDuration], applies the eased value and fires callbacks.
        internal void Seek(float to, bool callbacks)
        {
            if (!started)
            {
                started = true;
                Startup();
                if (callbacks) onStart?.Invoke();
            }
            float full = FullDuration;
            to = Math.Max(0, Math.Min(to, full));
            int prevLoop = LoopAt(position);
            position = to;
            int loop = LoopAt(to);
            float local = duration <= 0 ? 1 : (to - loop * duration) / duration;
            if (to >= full) { loop = loops - 1; local = 1; }
            bool back = loopType == LoopType.Yoyo && (loop & 1) == 1;
            float k = Eases.Evaluate(ease, back ? 1 - local : local);
            if (loopType == LoopType.Incremental) k += loop;
            Apply(k, loop);
            if (!callbacks) return;
            onUpdate?.Invoke();
            if (loop != prevLoop || to >= full) onStepComplete?.Invoke();
            if (to >= full && !complete) Finish();
        }

        int LoopAt(float t) => duration <= 0 ? 0 : Math.Min((int)(t / duration), loops < 0 ? int.MaxValue : Math.Max(0, loops - 1));

        void Finish()
        {
            complete = true;
            onComplete?.Invoke();
            if (autoKill && parent == null && active) DOTween.KillTween(this, false);
        }

        internal void CompleteNow()
        {
            if (!active || complete) return;
            delayLeft = 0;
            // With infinite loops this moves to the end of the first loop and fires onComplete,
            // whereas DOTween's Complete has no effect on tweens with infinite loops.
            Seek(loops < 0 ? duration : FullDuration, true);
            if (!complete) Finish();
        }
    }

    public abstract class Tweener : Tween { }

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T1 startValue;
        public T2 endValue;
        public TPlugOptions plugOptions;
        public Core.DOGetter<T1> getter;
        public Core.DOSetter<T1> setter;
        internal Func<T1, T2, float, T1> lerp;

        internal override void Startup() => startValue = getter();
        internal override void Apply(float k, int loop) => setter(lerp(startValue, endValue, k));
    }

    public sealed class Sequence : Tween
    {
        struct Entry { public float at; public Tween tween; public TweenCallback callback; }
        readonly List<Entry> entries = new List<Entry>();
        float lastTime = -1, lastAppend;
        int lastLoop = -1;

        internal Sequence() { ease = Ease.Linear; }

        internal Sequence Add(float at, Tween t, TweenCallback cb, bool advance)
        {
            if (t != null) { DOTween.Detach(t); t.parent = this; }
            entries.Add(new Entry { at = at, tween = t, callback = cb });
            float end = at + (t == null ? 0 : t.delay + (t.loops < 0 ? t.duration : t.FullDuration));
            if (advance) lastAppend = Math.Max(lastAppend, end);
            duration = Math.Max(duration, end);
            return this;
        }
        internal float LastAppend => lastAppend;

        internal override void Apply(float k, int loop)
        {
            float time = k * duration;
            if (loop != lastLoop) { lastLoop = loop; if (loopType != LoopType.Yoyo || (loop & 1) == 0) lastTime = -1; }
            foreach (var e in entries.ToArray())
            {
                if (e.tween != null)
                {
                    // Only entries whose start time has been reached are moved, so when a looping
                    // sequence restarts, later nested tweens keep their last values until the time
                    // reaches them again; DOTween rewinds nested tweens to their start at each
                    // restart.
                    if (time >= e.at && e.tween.active) e.tween.Seek(time - e.at - e.tween.delay, true);
                }
                else if (e.at <= time && e.at > lastTime) e.callback?.Invoke();
            }
            lastTime = time;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct NoOptions { }
}

// Stand-in for LeanTween: value tweens and delayed calls that run on the player loop with scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LeanTween defines many more ease types than these two.
/// </summary>
public enum LeanTweenType { linear, easeOutQuad }

public class LTDescr
{
    internal float from, to, time, elapsed;
    internal LeanTweenType ease;
    internal Action<float> onUpdate;
    internal Action onComplete;
    public LTDescr setOnUpdate(Action<float> action) { onUpdate = action; return this; }
    public LTDescr setEase(LeanTweenType type) { ease = type; return this; }

    internal bool Step(float dt)
    {
        elapsed += dt;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        if (ease == LeanTweenType.easeOutQuad) t = t * (2f - t);
        onUpdate?.Invoke(from + (to - from) * t);
        if (elapsed < time) return false;
        onComplete?.Invoke();
        return true;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> running = new List<LTDescr>();
    static LeanTween()
    {
        EngineLoop.AddSystem(LoopPhase.Update, () => { foreach (var d in running.ToArray()) if (d.Step(Time.deltaTime)) running.Remove(d); });
        EngineLoop.AddReset(running.Clear);
    }
    static LTDescr Add(LTDescr d) { running.Add(d); return d; }
    public static LTDescr value(float from, float to, float time) => Add(new LTDescr { from = from, to = to, time = time });
    public static LTDescr delayedCall(float delayTime, Action callback) => Add(new LTDescr { time = delayTime, onComplete = callback });
}

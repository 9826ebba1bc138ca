using System;
using UnityEngine;

// Start of a quick-time event: slows time when the event asks for it and tells the listeners.
public static class QuickTimeEvent
{
    public static event Action<bool, float> onQuickTimeEventStart;

    public static void OnQuickTimeEventStart(bool slowTime, float slowTimeScale)
    {
        if (slowTime)
            Time.timeScale = slowTimeScale;
        onQuickTimeEventStart?.Invoke(slowTime, slowTimeScale);
    }
}

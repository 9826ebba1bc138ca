using System;
using System.Collections.Generic;

public enum EventNames
{
    OnGameSleep,
    OnGameWake
}

// Game-wide events: listeners registered by event name.
public static class EventManager
{
    public static Dictionary<EventNames, Action> _listeners = new Dictionary<EventNames, Action>();

    public static void Register(EventNames inEvent, Action inListener)
    {
        Action listeners;
        _listeners.TryGetValue(inEvent, out listeners);
        _listeners[inEvent] = listeners + inListener;
    }
}

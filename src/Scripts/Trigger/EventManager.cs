using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public enum EventAction
{
    PlaySound
}

public enum EventNames
{
    OnGameSleep,
    OnGameWake
}

// Named game events: a sound event plays the sound of that name at the object it is posted for; game-wide events keep
// their listeners by event name.
public class EventManager
{
    public static readonly EventManager Instance = new EventManager();

    public static Dictionary<EventNames, Action> _listeners = new Dictionary<EventNames, Action>();

    static EventManager()
    {
        EngineLoop.AddReset(() => _listeners.Clear());
    }

    public static void Register(EventNames inEvent, Action inListener)
    {
        Action listeners;
        _listeners.TryGetValue(inEvent, out listeners);
        _listeners[inEvent] = listeners + inListener;
    }

    public static void Raise(EventNames inEvent)
    {
        Action listeners;
        if (_listeners.TryGetValue(inEvent, out listeners))
            listeners();
    }

    public void PostEvent(string inEventName, EventAction inAction, object inData, GameObject inGameObject)
    {
        if (inAction == EventAction.PlaySound)
            MasterAudio.PlaySound3DAtTransform(inEventName, inGameObject.transform);
    }
}

// Stand-in for prime31's MessageKit: observers kept per message type.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MessageKit
{
    static readonly Dictionary<int, List<Action>> observers = new Dictionary<int, List<Action>>();
    static MessageKit() => EngineLoop.AddReset(observers.Clear);
    public static void addObserver(int messageType, Action handler)
    {
        if (!observers.TryGetValue(messageType, out var list)) observers[messageType] = list = new List<Action>();
        // Handlers are only stored here; MessageKit calls them when their message is posted.
        list.Add(handler);
    }
}

using System;
using System.Collections.Generic;

namespace TalneRex.Agent.AI
{
    public enum ActorState
    {
        OnDeath
    }

    // An actor's state machine: what listens to the events of its states.
    public class ActorFSM
    {
        public EventFSM EventFSM = new EventFSM();
    }

    // Listeners by event ID, each with the condition it waits for (none: always) and its owner.
    public class EventFSM
    {
        public class Listener
        {
            public int eventID;
            public Func<ActorFSM, bool> condition;
            public Action<ActorFSM> callback;
            public object owner;
        }

        public List<Listener> _listeners = new List<Listener>();

        public void AddListener(int inEventID, Func<ActorFSM, bool> inCondition, Action<ActorFSM> inCallback, object inOwner)
        {
            _listeners.Add(new Listener { eventID = inEventID, condition = inCondition, callback = inCallback, owner = inOwner });
        }
    }
}

using System;
using System.Collections.Generic;
using TalneRex.Manager;

namespace TalneRex.Data
{
    // The world's major events that other systems listen to.
    public enum event_id
    {
        WorldMajorEvent_OnBeforeExitOpenWorld,
        WorldMajorEvent_OnAfterExitOpenWorld,
        WorldMajorEvent_OnExitOpenWorld,
        WorldMajorEvent_OnEnterCave,
    }

    // Listeners by event, called in the order they were added.
    public class EventCaller
    {
        public Dictionary<event_id, List<Action>> _listeners = new Dictionary<event_id, List<Action>>();

        public void Add(event_id inEvent, Action inListener)
        {
            if (!_listeners.TryGetValue(inEvent, out List<Action> list))
                _listeners[inEvent] = list = new List<Action>();
            list.Add(inListener);
        }

        public void InvokeAll(event_id inEvent)
        {
            if (_listeners.TryGetValue(inEvent, out List<Action> list))
            {
                foreach (Action listener in list.ToArray())
                    listener();
            }
        }
    }

    public partial class WorldData
    {
        public EventCaller _eventCaller = new EventCaller();

        // The world of the running game.
        public static WorldData Get()
        {
            return DataManager.Instance != null ? DataManager.Instance.WorldData : null;
        }

        // The weather's time of day (0-24), 0 when there is no weather.
        public static float TimeOfDayNow
        {
            get { return WeatherManager.Instance != null ? WeatherManager.Instance.TimeOfDay : 0f; }
        }
    }

    public enum ObjectDataType
    {
        NONE,
        Item,
        Alchemy,
        Rocks,
        Projectile,
        Range,
        Chest,
    }

    // Tuning of the world's respawns.
    public static class WorldDefine
    {
        // Seconds of play between two respawn events.
        public const float RespawnTimerMax = 600f;
        // Fixed steps that one game day away from the world counts for: a full respawn period.
        public const float KillRateYearLifeTime = RespawnTimerMax * 60f;
        public const float KillRateSpawnTimeOpenness = 1f;
    }
}

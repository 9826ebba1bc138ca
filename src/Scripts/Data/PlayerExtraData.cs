using System;
using System.Collections.Generic;

namespace TalneRex.Data
{
    // World state saved beside the player (WorldSave.playerExtraData): the hook counter, active teleports, hooked objects.
    [Serializable]
    public class PlayerExtraData
    {
        public PlayState playState;
        public List<IdState> quickTeleports;
        public List<IdState> hookedObjects;
    }

    [Serializable]
    public class PlayState
    {
        public int hooksRemaining;
        public int effectsRemaining;
        public int currentEffect;
    }

    // An on/off state saved by the id of what it belongs to.
    [Serializable]
    public class IdState
    {
        public string Key;
        public bool Value;

        public static List<IdState> From(Dictionary<string, bool> inStates)
        {
            var list = new List<IdState>();
            foreach (var pair in inStates)
                list.Add(new IdState { Key = pair.Key, Value = pair.Value });
            return list;
        }
    }
}

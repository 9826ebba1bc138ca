using Quests.Objects;
using TalneRex.Data;
using TalneRex.Manager;

// Where a mission (a quest of the static data, by its ID) stands.
public enum MISSION_STATE_TYPE
{
    INACTIVE,
    ACTIVE
}

public static class MISSION_STATE
{
    // A mission is active once its quest record is active and until it is completed.
    public static MISSION_STATE_TYPE GetState(string inID)
    {
        if (!StaticDataManager.Available || !StaticDataManager.Instance.SDQuest.AllRecords.TryGetValue(inID, out SRQuest record))
            return MISSION_STATE_TYPE.INACTIVE;
        return record.active && record.state != QuestComplete.Completed ? MISSION_STATE_TYPE.ACTIVE : MISSION_STATE_TYPE.INACTIVE;
    }
}

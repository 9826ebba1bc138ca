using System.Collections.Generic;
using System.Linq;
using TalneRex.Data;
using TalneRex.Manager;

namespace Quests.Objects
{
    // The game's quests: the quest records of the static data, the state each has reached and the quest each stands for.
    public class QuestCollection
    {
        public ActiveQuestRecords activeObjects = new ActiveQuestRecords();
        public QuestStates state = new QuestStates();
        public Dictionary<SRQuest, Quest> _parents = new Dictionary<SRQuest, Quest>();

        // The record of that ID, active or not.
        public SRQuest TryGetQuest(string inID)
        {
            if (!StaticDataManager.Available || string.IsNullOrEmpty(inID))
                return null;
            StaticDataManager.Instance.SDQuest.AllRecords.TryGetValue(inID, out SRQuest record);
            return record;
        }

        public Quest GetQuestParentComponent(SRQuest inRecord)
        {
            if (!_parents.TryGetValue(inRecord, out Quest quest))
            {
                quest = new Quest { ID = inRecord.id };
                _parents[inRecord] = quest;
            }
            return quest;
        }
    }

    // The quest records that are active now.
    public class ActiveQuestRecords
    {
        public List<SRQuest> Records
        {
            get
            {
                if (!StaticDataManager.Available)
                    return new List<SRQuest>();
                return StaticDataManager.Instance.SDQuest.AllRecords.Values.Where(record => record.active).ToList();
            }
        }

        public int itemCount => Records.Count;
        public SRQuest this[int inIndex] => Records[inIndex];
    }

    public class QuestStates
    {
        public QuestComplete GetValue(SRQuest inRecord)
        {
            return inRecord.state;
        }
    }
}

using System.Collections.Generic;
using TalneRex.Data;

namespace Quests.Objects
{
    // How a quest goes: its stages in order.
    public class QuestDef
    {
        public QuestDefStages stages = new QuestDefStages();
    }

    public class QuestDefStages : List<QuestDefStage>
    {
        // The stage of that number, counted from 0; none when the quest has no such stage.
        public QuestDefStage FindExpectedStage(int inStage)
        {
            return inStage >= 0 && inStage < Count ? this[inStage] : null;
        }
    }

    // A stage of a quest: the world's links that are finished once it is.
    public class QuestDefStage
    {
        public List<PairBool> links = new List<PairBool>();
    }
}

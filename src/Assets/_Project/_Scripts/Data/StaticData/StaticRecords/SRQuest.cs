using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Quests.Objects;
using UnityEngine;

namespace TalneRex.Data
{
    public class SRQuest : StaticRecord
    {
        public const int MaxMarkerCount = 1;

        public SRMarker[] markers;

        // The objectives of this quest (the IDs of other quests), each with the stage of this quest it belongs to.
        public Dictionary<string, string> objectives = new Dictionary<string, string>();

        public QuestComplete state;

        // A record that is not active becomes active once the player has taken its quest.
        public bool CheckIfMeetActiveCondition()
        {
            return Player.Instance != null && Player.Instance.questHandler.quests.Contains(this);
        }

        public void TriggerActiveCondition()
        {
            active = true;
        }

        public void Complete()
        {
            state = QuestComplete.Completed;
        }

        public QuestBirdPriority birdMusicPriority = new QuestBirdPriority();
    }
}

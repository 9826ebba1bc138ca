using UnityEngine;

namespace Quests.Objects
{
    // A place that the quest pathfinding may lead to while it is active.
    public class QuestPathfindingLocation : MonoBehaviour
    {
        public bool locationActive;
    }
}

using System.Collections.Generic;

namespace TalneRex.Data
{
    // The quests hear what the player does as messages (verb, subject, object, value, amount); each quest may reveal a map zone.
    public class QuestManager
    {
        public struct Message
        {
            public string verb, subject, target;
            public float value;
            public int amount;
            public bool fromInventory;
        }

        // While set, picking up and spending items does not count towards quests.
        public static bool LockForQuestQuantity;

        public static QuestManager _instance;
        public static QuestManager Instance => _instance ?? (_instance = new QuestManager());

        static QuestManager()
        {
            UnityEngine.EngineLoop.AddReset(() => { _instance = null; LockForQuestQuantity = false; });
        }

        public List<Message> messages = new List<Message>();
        public Dictionary<string, string> questZones = new Dictionary<string, string>();

        public void SendMessage(string inVerb, string inSubject, string inTarget, float inValue, int inAmount, bool inFromInventory = false)
        {
            messages.Add(new Message { verb = inVerb, subject = inSubject, target = inTarget, value = inValue, amount = inAmount, fromInventory = inFromInventory });
        }

        public string FindQuestZone(string inQuestID)
        {
            return questZones.TryGetValue(inQuestID, out string zone) ? zone : null;
        }
    }
}

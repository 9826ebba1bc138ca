using UnityEngine;

// The counts of what the player did that achievements and quests follow.
public static class Achievement_QuestHandler
{
    public static int _lootCount;

    static Achievement_QuestHandler()
    {
        EngineLoop.AddReset(() => _lootCount = 0);
    }

    // The player looted a chest.
    public static void Loot()
    {
        ++_lootCount;
    }
}

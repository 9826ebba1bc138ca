using System;
using System.Collections.Generic;
using PoolNames;
using TalneRex.Data;

public partial class QuestMap
{
    // The location's reveal plays as music.
    public void PlayMusic(MasterAudioSound inSound)
    {
        AudioManager.PlayMusic(inSound.SoundType);
    }

    // Each objective of the quest record with the stage of the quest it belongs to.
    public void forEachQuestObjective(SRQuest inQuest, Action<string, string> inAction)
    {
        foreach (KeyValuePair<string, string> objective in inQuest.objectives)
            inAction(objective.Key, objective.Value);
    }
}

using System.Collections.Generic;
using Quests.Objects;

// The game's quests, and the definitions of their stages by quest ID.
public partial class GameData
{
    public QuestCollection quests = new QuestCollection();
    public Dictionary<string, QuestDef> questsDefs = new Dictionary<string, QuestDef>();
}

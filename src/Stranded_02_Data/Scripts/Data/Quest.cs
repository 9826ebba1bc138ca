namespace Quests.Objects
{
    public enum QuestComplete
    {
        NotStarted,
        Completed
    }

    // A quest of the game, named by the ID of its record; it takes the state that its record reaches.
    public class Quest
    {
        public string ID;
        public QuestComplete state;

        public void ChangeState(QuestComplete inState)
        {
            state = inState;
        }
    }
}

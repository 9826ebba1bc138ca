// The tag names that the game compares colliders against.
public class TagManager
{
    [System.Serializable]
    public class Names
    {
        public string player = "Player";
    }

    public static readonly TagManager inst = new TagManager();

    public Names names = new Names();
}

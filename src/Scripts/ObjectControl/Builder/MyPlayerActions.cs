// The player's input actions, by the button names the input handler reads.
public static class MyPlayerActions
{
    public class PlayerAction
    {
        public string name;
    }

    public static readonly PlayerAction Use = new PlayerAction { name = "Use" };
}

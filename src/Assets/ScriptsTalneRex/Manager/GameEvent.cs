namespace TalneRex.Manager
{
    /// <summary>
    /// A game event keyed by its argument's type, that managers subscribe to.
    /// </summary>
    public static class GameEvent<T>
    {
        public static event System.Action<T> Raised;

        public static void Raise(T inArgument)
        {
            Raised?.Invoke(inArgument);
        }

        public static void Clear()
        {
            Raised = null;
        }
    }
}

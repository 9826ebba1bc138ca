// The game's progress that triggers read: the furthest totem the player has reached.
public class GlobalData
{
    public enum Totem
    {
        None,
        Water
    }

    public class TotemValue
    {
        public Totem value;
    }

    /// <summary>
    /// One shared instance, made when the type loads; totem starts at None.
    /// </summary>
    public static readonly GlobalData instance = new GlobalData();

    public TotemValue totem = new TotemValue();
}

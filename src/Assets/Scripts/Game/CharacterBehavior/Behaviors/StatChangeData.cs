// How much a move changes a stat (stamina for a jump or a catch); the default changes nothing.
public class StatChangeData
{
    public float value;

    public static StatChangeData Default { get { return new StatChangeData(); } }
}

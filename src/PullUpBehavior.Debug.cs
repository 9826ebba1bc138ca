// The pull up's debug readout: the values of the last pull up check, shown while debugging.
public partial class PullUpBehavior
{
    public class DebugReadout
    {
        public bool enabled;
        /// <summary>
        /// Starts empty, so reads before the first check get an empty string, not null.
        /// </summary>
        public string text = "";
    }

    /// <summary>
    /// Created with the behaviour, so it is never null.
    /// </summary>
    public DebugReadout debugText = new DebugReadout();
}

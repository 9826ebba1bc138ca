namespace TalneRex.World
{
    // What is left of the world's hooks and effects; restored from the save on load.
    public class WorldHookCounter
    {
        public int hooksRemaining;
        public int effectsRemaining;
        public int currentEffect;
    }
}

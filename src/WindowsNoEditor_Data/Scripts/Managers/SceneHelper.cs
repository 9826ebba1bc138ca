namespace TalneRex.Manager
{
    // Scene-wide state flags: saving, paused, and the player's visibility and death.
    public class SceneHelper
    {
        public static readonly SceneHelper Instance = new SceneHelper();

        public bool _saving;
        public bool _paused;
        public bool PlayerInvisible;
        public bool PlayerDead;

        // True while the game runs normally: neither saving nor paused.
        public bool SaveFlagAndPauseFlag()
        {
            return !_saving && !_paused && UnityEngine.Time.timeScale > 0;
        }
    }
}

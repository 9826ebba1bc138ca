namespace TalneRex.Achievements
{
    // The game's achievements by name, handed to the platform.
    public static class AchievementManager
    {
        public const string SLOW_MOTION = "SLOW_MOTION";

        public static void WriteAchievement(string inID)
        {
            // The ID is passed on unchecked; any string reaches DLCManager.
            TalneRex.Manager.DLCManager.Instance.TriggerAchievement(inID);
        }
    }
}

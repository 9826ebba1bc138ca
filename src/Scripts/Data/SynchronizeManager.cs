using TalneRex.Manager;

namespace TalneRex.Data
{
    // What the world's spawners check of the game's progress: the bosses defeated, from the data manager's boss data.
    public class SynchronizeManager
    {
        public static SynchronizeManager _instance;
        public static SynchronizeManager Get() => _instance ?? (_instance = new SynchronizeManager());

        public BossData Bosses => DataManager.Instance != null ? DataManager.Instance.BossData : null;

        // The core boss is the last one: its defeat finishes the game.
        public bool IsCoreBossDefeated() => Bosses != null && Bosses.gameFinised;

        public bool IsBossDefeated() => Bosses != null && !string.IsNullOrEmpty(Bosses.lastBossDefeated);
    }
}

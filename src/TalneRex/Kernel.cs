using TalneRex.Manager;

namespace TalneRex
{
    // The running game's state that scene objects check: the player's sail cloth, the first melee event, a demo build,
    // and the game clock's slow motion scale, as the objects that slow time last asked for it.
    public static class Kernel
    {
        /// <summary>
        /// 1 is normal speed. Nothing here applies it to the clock; it is only kept for readers.
        /// </summary>
        public static float timeDilationScale = 1f;

        /// <summary>
        /// Reads false rather than throwing while the data manager or its player data do not exist
        /// yet.
        /// </summary>
        public static bool sailcloth { get { return DataManager.Instance != null && DataManager.Instance.PlayerData != null && DataManager.Instance.PlayerData.HasSailCloth; } }

        public static bool firstMeleeEvent { get { return DataManager.Instance != null && DataManager.Instance.PlayerData != null && DataManager.Instance.PlayerData.FirstMeleeEvent; } }

        // A demo ends after its time; the full game has none.
        public static bool demoMode { get { return GameMain.inst != null && GameMain.inst.demoTime > 0f; } }
    }
}

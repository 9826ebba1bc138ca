using UnityEngine;

// What the game keeps on this machine under an object's ID.
public static class LocalSaveManager
{
    // What is counted over the whole game.
    public class OverallGameDataCount
    {
        [Tooltip("The totems found in chests")]
        public int totemChestCount;
        [Tooltip("How many of the totems found in chests the player has been given")]
        public int totemChestCountGiven;
    }

    public static OverallGameDataCount _overallGameDataCount;

    static LocalSaveManager()
    {
        EngineLoop.AddReset(() => _overallGameDataCount = null);
    }

    public static OverallGameDataCount GetOverallGameDataCount()
    {
        return _overallGameDataCount ?? (_overallGameDataCount = new OverallGameDataCount());
    }

    public static void DeleteData(string inID)
    {
        PlayerPrefs.DeleteKey(inID);
    }
}

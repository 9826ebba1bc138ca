using TalneRex.Manager;
using UnityEngine;

public static partial class WorldGlobal
{
    // The damage that a difficulty record gives at the player's difficulty; the area names the caller when none is found.
    public static float GetDamage(string inAreaName, string inDifficultyID)
    {
        if (!StaticDataManager.Instance._sdDifficulty.GetFloat(inDifficultyID, DataManager.Instance.PlayerData.Difficulty, out float damage))
            Debug.LogWarning(inAreaName + ": no damage for difficulty record " + inDifficultyID);
        return damage;
    }
}

using TalneRex.Data;
using TalneRex.Manager;

// What an interaction needs from the player's inventory.
public static class ItemHelper
{
    // Nothing when the player carries one of the items (the first is the least one needed) or none is needed, else why not.
    public static string CheckRequirement(string[] inItemNeed, PlayerData inPlayerData)
    {
        if (inItemNeed == null || inItemNeed.Length == 0)
            return null;
        PlayerData data = inPlayerData ?? (DataManager.Instance != null ? DataManager.Instance.PlayerData : null);
        if (data == null || !data.HasItem(inItemNeed, InventoryTabType.Resource))
            return ActionPromptHUD.NoInteractNeedItem;
        return null;
    }
}

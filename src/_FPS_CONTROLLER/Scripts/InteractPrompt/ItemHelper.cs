using TalneRex.Data;
using TalneRex.Manager;

// What an interaction needs from the player's inventory.
public static class ItemHelper
{
    // A prompt, as the interactables answer, when the player carries one of the items (the first is the least one needed) or none
    // is needed, else why not. The needed item is looked for in the tab that the inventory puts it in.
    public static string CheckRequirement(string[] inItemNeed, PlayerData inPlayerData)
    {
        if (inItemNeed == null || inItemNeed.Length == 0)
            return "Interact";
        PlayerData data = inPlayerData ?? (DataManager.Instance != null ? DataManager.Instance.PlayerData : null);
        if (data == null || !data.HasItem(inItemNeed, GameData.CreateItem(inItemNeed[0]).InventoryTab))
            return ActionPromptHUD.NoInteractNeedItem;
        return "Interact";
    }
}

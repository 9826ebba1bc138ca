using System;
using System.Collections.Generic;

namespace TalneRex.Data
{
    public class ItemPrompt
    {
        public enum PromptEvent
        {
            CraftMaterial
        }
    }

    // The prompts that show what the player gained; a craft material count shows in the backpack and at the manager.
    public class ItemPromptContent
    {
        public static ItemPromptContent _instance;
        public static ItemPromptContent Instance => _instance ?? (_instance = new ItemPromptContent());

        static ItemPromptContent()
        {
            UnityEngine.EngineLoop.AddReset(() => _instance = null);
        }

        public Action<ItemPrompt.PromptEvent, string, int> onIncrementCraftItem;
        public List<string> shown = new List<string>();

        // Only for a player in the game.
        public bool CanDisplayCraftMaterial(Player inPlayer)
        {
            return inPlayer != null;
        }

        public void ShowItemPromptForDuration(string inInfo)
        {
            shown.Add(inInfo);
        }
    }
}

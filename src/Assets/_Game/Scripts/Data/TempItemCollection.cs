/*
 * Save and Load keep the list's order, with an empty place as null both ways; Load rebuilds each
 * item from its saved data ID alone through GameData.CreateItem.
 */
using System.Collections.Generic;

namespace TalneRex.Data
{
    // Items held aside (the player's extra load), saved one entry each, null for an empty place.
    public static class TempItemCollection
    {
        public static ItemSave[] Save(List<ItemData> inItems)
        {
            // Same length as the list, so each save entry sits at its item's index.
            ItemSave[] save = new ItemSave[inItems.Count];
            for (int i = 0; i < save.Length; i++)
                save[i] = inItems[i] == null ? null : new ItemSave(inItems[i]);
            return save;
        }

        public static List<ItemData> Load(ItemSave[] inSaves)
        {
            // A null save array gives an empty list; capacity 1 only reserves room.
            List<ItemData> items = new List<ItemData>(inSaves != null ? inSaves.Length : 1);
            if (inSaves != null)
                foreach (ItemSave save in inSaves)
                    items.Add(save == null ? null : GameData.CreateItem(save[SaveKeys.DataID]));
            return items;
        }
    }
}

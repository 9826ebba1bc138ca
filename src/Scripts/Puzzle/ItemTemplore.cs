using UnityEngine;

namespace TalneRex.Puzzle
{
    // The items in the scene that puzzle triggers watch, by the static data id that the game's items carry.
    public static class ItemTemplore
    {
        public static Item getItemArmor(int inId)
        {
            return GetItem(inId.ToString());
        }

        public static Item getItemWeapon(int inId)
        {
            return GetItem(inId.ToString());
        }

        public static Item getItemDreamSeed()
        {
            return GetItem("DreamSeed");
        }

        // Any other item: the first one in the scene.
        public static Item getItemOther()
        {
            return Object.FindObjectOfType<Item>();
        }

        public static Item GetItem(string inId)
        {
            foreach (Item item in Object.FindObjectsOfType<Item>())
            {
                if (item.staticDataID == inId)
                    return item;
            }
            return null;
        }
    }
}

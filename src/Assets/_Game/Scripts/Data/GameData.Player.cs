using System;
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;

// What the player's data takes from the game's configuration: the start items, the player prefab and the item factory.
public partial class GameData
{
    public ItemStart[] StartItems = new ItemStart[0];
    [Tooltip("The outfit a new game starts in: the first of the outfit tab, which the outfits taken up later are measured against")]
    public ItemStart DefaultOutfit = new ItemStart { dataID = "ID_OutfitBody01" };
    public ActorPrefab PrefabActor = new ActorPrefab();
    public NameGenerator NameGenerator = new NameGenerator();

    // A new item's data of the kind its record is, ready for the inventory.
    public static ItemData CreateItem(string inID, Vector2 inStatRange = default)
    {
        SRItem record = StaticDataManager.GetItemData<SRItem>(inID);
        ItemData data = ObjectDataSetup.Create(record);
        data.ResetRecord(record);
        data._resourcesPath = inID;
        if (record != null)
            data._durability = record.durabilityMax;
        return data;
    }

    public static ItemsID EnumerateItem(string inName)
    {
        return Enum.TryParse(inName, true, out ItemsID id) ? id : ItemsID.Invalid;
    }

    // The player's prefab: an instance of it takes the player's data.
    [Serializable]
    public class ActorPrefab
    {
        public GameObject prefab;

        public Actor Create(PlayerData inData)
        {
            GameObject go = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject("Player");
            Player player = go.GetComponent<Player>();
            if (player == null)
                player = go.AddComponent<Player>();
            player.ResetData(inData);
            return player;
        }
    }
}

namespace TalneRex.Data
{
    // An item a new game starts with.
    [Serializable]
    public class ItemStart
    {
        public string dataID;
        public Vector2 statRange;
    }

    // The names already given out, so that a name is not given twice.
    [Serializable]
    public class NameGenerator
    {
        public System.Collections.Generic.List<string> usedNames = new System.Collections.Generic.List<string>();

        public void LoadSave(string[] inUsedNames)
        {
            usedNames = new System.Collections.Generic.List<string>(inUsedNames ?? new string[0]);
        }
    }
}

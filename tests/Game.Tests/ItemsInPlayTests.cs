using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Loot in a new game started from the menu, through the interact input of the world's player.
    public class ItemsInPlayTests : EngineTest
    {
        public ItemsInPlayTests()
        {
            GameMain.alreadyCreate = false;
            GameMain._changingScene = false;
            GameMain._shuttingDown = false;
            GameMain._paused = false;
        }

        // The world scene's level parent, which the items' fire receivers file themselves under.
        static void WorldObjects() => Make<TalneRex.GameController>();

        static void PressInteract()
        {
            Input.SetButton(Player.InteractButton, true);
            EngineLoop.Step();
            Input.SetButton(Player.InteractButton, false);
            EngineLoop.Run(3);
        }

        // An item's prefab as the game ships it: active, woken only once an instance is made.
        static T ShippedPrefab<T>(string address) where T : Item
        {
            var shelf = new GameObject("Prefabs");
            shelf.SetActive(false);
            var item = Make<T>(System.IO.Path.GetFileName(address), shelf);
            item.damageStates = new Item.DamageState[0];
            item.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            UnityEngine.AddressableAssets.Addressables.Register(address, item.gameObject);
            return item;
        }

        [Fact]
        public void LootFromAChestOpenedWithAStoneComesInAndIsPickedUp()
        {
            SaveGameTests.StartInTheWorld(WorldObjects);
            ShippedPrefab<Consumable>("Items/Berries01");
            PlayerData data = DataManager.Instance.PlayerData;
            Assert.True(data.AddToInventory(GameData.CreateItem("ID_Stone01")));
            var chest = ItemJobsTests.Place<Chest>(new Vector3(1f, 0f, 0f), new ChestData());
            chest.itemNeed = new[] { "ID_Stone01" };
            chest.spawner = ScriptableObject.CreateInstance<SRSpawner>();
            chest.spawner.name = "ChestLoot";
            chest.spawner.countChanceTable = new[] { new CountChance { count = 1, chance = 1f } };
            chest.spawner.spawnTable = new[] { new SpawnInfo { spawnObjectID = "ID_Berries01", baseChance = 1f, modifyChances = new ModifyChance[0] } };
            chest.objectActivation = new Chest.ActiveStatus[0];
            chest.startInteractState = new Chest.StateDetail();
            chest.interactState = new Chest.StateDetail();
            EngineLoop.Step();

            PressInteract();
            PressInteract();

            Assert.True(chest.IsInteracted);
            Assert.Empty(data.GetItemDataList(InventoryTabType.Material));
            Assert.Equal("ID_Berries01", Assert.Single(data.GetItemDataList(InventoryTabType.Consumable)).ObjectData.Id);
        }
    }
}

/*
 * These tests start a new game in the world through SaveGameTests.StartInTheWorld, passing
 * WorldObjects as the scene set-up. They place items with ItemJobsTests.Place and use them through
 * the interact input or the inventory screen. Shipped prefabs are registered by address on an
 * inactive shelf, so only the instances made in play wake up. The checks read
 * DataManager.Instance.PlayerData.
 */
using System.Collections.Generic;
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Loot, outfits and the bag in a new game started from the menu, through the interact input of the world's player.
    public class ItemsInPlayTests : EngineTest
    {
        // The world scene's level parent, which the items' fire receivers file themselves under.
        static void WorldObjects() => Make<TalneRex.GameController>();

        /// <summary>
        /// After the release, three frames are run so that pickups and chest openings finish before
        /// the next press.
        /// </summary>
        internal static void PressInteract()
        {
            Input.SetButton(Player.InteractButton, true);
            EngineLoop.Step();
            Input.SetButton(Player.InteractButton, false);
            EngineLoop.Run(3);
        }

        // An item's prefab as the game ships it: active, woken only once an instance is made.
        static T ShippedPrefab<T>(string address) where T : Item
        {
            // The shelf is inactive, so the registered prefab never wakes. The object is named
            // after the last part of its address.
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
            // The stone that the chest needs is placed in the inventory.
            Assert.True(data.AddToInventory(GameData.CreateItem("ID_Stone01")));
            var chest = ItemJobsTests.Place<Chest>(new Vector3(1f, 0f, 0f), new ChestData());
            chest.itemNeed = new[] { "ID_Stone01" };
            chest.spawner = ScriptableObject.CreateInstance<SRSpawner>();
            chest.spawner.name = "ChestLoot";
            // A count of 1 with chance 1, and the berry entry with chance 1, make the chest give
            // exactly one berry.
            chest.spawner.countChanceTable = new[] { new CountChance { count = 1, chance = 1f } };
            chest.spawner.spawnTable = new[] { new SpawnInfo { spawnObjectID = "ID_Berries01", baseChance = 1f, modifyChances = new ModifyChance[0] } };
            chest.objectActivation = new Chest.ActiveStatus[0];
            chest.startInteractState = new Chest.StateDetail();
            chest.interactState = new Chest.StateDetail();
            EngineLoop.Step();

            // The first press opens the chest and uses up the stone. The second press takes the
            // berry that came out.
            PressInteract();
            PressInteract();

            Assert.True(chest.IsInteracted);
            // The Material tab is empty, which shows the stone was used up.
            Assert.Empty(data.GetItemDataList(InventoryTabType.Material));
            Assert.Equal("ID_Berries01", Assert.Single(data.GetItemDataList(InventoryTabType.Consumable)).ObjectData.Id);
        }

        [Fact]
        public void ANewGameTakesUpAnOutfitAndABagBesideItsStartOutfit()
        {
            SaveGameTests.StartInTheWorld(WorldObjects);
            var outfit = ItemJobsTests.Place<Outfit>(new Vector3(1f, 0f, 0f), GameData.CreateItem("ID_OutfitBody01"));
            // The outfit is at x 1 and the bag at x -1.5. It takes two presses to pick up both.
            var bag = ItemJobsTests.Place<Outfit>(new Vector3(-1.5f, 0f, 0f), GameData.CreateItem("ID_BagElite"));
            outfit.staticDataID = "ID_OutfitBody01";
            bag.staticDataID = "ID_BagElite";
            EngineLoop.Step();

            PressInteract();
            PressInteract();

            List<InventorySlot> outfits = DataManager.Instance.PlayerData.GetItemDataList(InventoryTabType.Outfit);
            // The Outfit tab holds two body outfits and then the bag. One of the body outfits is
            // the start outfit the new game already had.
            Assert.Equal(new[] { "ID_OutfitBody01", "ID_OutfitBody01", "ID_BagElite" }, outfits.ConvertAll(s => s.ObjectData.Id).ToArray());
            Assert.False(outfit.gameObject.activeSelf || bag.gameObject.activeSelf);
        }

        // The inventory screen opened with the inventory input, as the player opens it.
        static InventoryMenu OpenInventory()
        {
            // Tab is held for one step and released on the next, which opens the inventory menu.
            Input.SetKey(KeyCode.Tab, true);
            EngineLoop.Step();
            Input.SetKey(KeyCode.Tab, false);
            EngineLoop.Step();
            return UIManager.Instance.InventoryMenu;
        }

        // The player chooses the square that shows the item.
        static void Choose(InventoryMenu inScreen, ItemData inItem)
        {
            // The square chosen is the one showing exactly this item data. If no square shows it,
            // Find returns null and the call fails.
            inScreen._inventoryGridSquares.Find(s => s._itemData == inItem).MainToggle.OnSubmit(null);
            EngineLoop.Run(3);
        }

        [Fact]
        public void AParkaAndABagChosenInTheInventoryScreenAreWorn()
        {
            SaveGameTests.StartInTheWorld(WorldObjects);
            var shippedBag = ShippedPrefab<Outfit>("Items/BagElite");
            shippedBag.staticDataID = "ID_BagElite";
            // The shipped bag has 4 inventory slots. After it is worn the player has 12 consumable
            // slots.
            shippedBag.inventorySlotCount = 4;
            var parka = ItemJobsTests.Place<Outfit>(new Vector3(1f, 0f, 0f), GameData.CreateItem("ID_OutfitBody01"));
            var bag = ItemJobsTests.Place<Outfit>(new Vector3(-1.5f, 0f, 0f), GameData.CreateItem("ID_BagElite"));
            parka.staticDataID = "ID_OutfitBody01";
            bag.staticDataID = "ID_BagElite";
            EngineLoop.Step();
            PressInteract();
            PressInteract();
            PlayerData data = DataManager.Instance.PlayerData;

            InventoryMenu screen = OpenInventory();
            Choose(screen, parka.Data);
            // The test waits 1.5 s between the two choices so that the parka's equip has finished.
            EngineLoop.RunSeconds(1.5f);
            Choose(screen, bag.Data);

            Assert.Same(parka.Data, data.EquippedOutfitBody);
            Assert.Same(bag.Data, data.EquippedBag);
            Assert.Equal(12, data.ConsumableSlots);
            // Only the parka's and the bag's squares are highlighted, in that order.
            Assert.Equal(new ItemData[] { parka.Data, bag.Data }, screen._inventoryGridSquares.FindAll(s => s.equipHighlight.enabled).ConvertAll(s => s._itemData));
        }

        [Fact]
        public void ABerryChosenInTheInventoryScreenIsEaten()
        {
            SaveGameTests.StartInTheWorld(WorldObjects);
            var berry = ItemJobsTests.Place<Consumable>(new Vector3(1f, 0f, 0f), GameData.CreateItem("ID_Berries01"));
            berry.staticDataID = "ID_Berries01";
            // With hunger set to 50, eating takes it to 40, checked to 3 decimal places.
            berry.Effect.hungerAmount = -10f;
            EngineLoop.Step();
            PressInteract();
            Player.Instance.stats.Hunger = 50f;

            Choose(OpenInventory(), berry.Data);

            Assert.Equal(40f, Player.Instance.stats.Hunger, 3);
        }
    }
}

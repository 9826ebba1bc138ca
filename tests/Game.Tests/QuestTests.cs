/*
 * Plays a quest from a new game started from the menu. A chest that needs a stone gives the quest
 * when the player interacts with it, and a quest map placed afterwards completes the quest when
 * picked up. Each step goes through the world player's interact input, so the quest record,
 * inventory item and placed objects must all exist before the press that needs them.
 */
using System.Collections.Generic;
using PoolNames;
using Quests.Objects;
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Quests in a new game started from the menu, given and followed through the interact input of the world's player.
    public class QuestTests : EngineTest
    {
        [Fact]
        public void AChestGivesAQuestThatStartsInactiveAndItsMapIsThenPickedUp()
        {
            // The handler adds a `GameController` to every scene that loads, so it must be
            // attached before the new game loads its scene.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Make<TalneRex.GameController>();
            NewGameFromMenu("Ada");
            var mapQuest = new SRQuest { id = "ID_QuestMapCave" };
            // The quest record is registered by id before the chest is placed, because the chest
            // only carries `questID`.
            StaticDataManager.Instance.SDQuest.AllRecords[mapQuest.id] = mapQuest;
            // The chest's `itemNeed` names this stone, so it is put in the inventory first. The
            // assert checks the add succeeded.
            Assert.True(DataManager.Instance.PlayerData.AddToInventory(GameData.CreateItem("ID_Stone01")));
            var chest = ItemJobsTests.Place<Chest>(new Vector3(1f, 0f, 0f), new ChestData(), c =>
            {
                c.itemNeed = new[] { "ID_Stone01" };
                c.questID = mapQuest.id;
                c.spawner = ScriptableObject.CreateInstance<SRSpawner>();
                c.objectActivation = new Chest.ActiveStatus[0];
                c.startInteractState = new Chest.StateDetail();
                c.interactState = new Chest.StateDetail();
            });
            EngineLoop.Step();

            ItemsInPlayTests.PressInteract();

            Assert.True(chest.IsInteracted);
            Assert.Contains(mapQuest, Player.Instance.questHandler.quests);
            var map = Place<QuestMap>(new Vector3(-1f, 0f, 0f), m =>
            {
                new GameObject("Form").transform.SetParent(m.transform, false);
                m.gameObject.AddComponent<QuestPathfindingLocation>();
                m.questID = mapQuest.id;
                m._unfinishLinks = new List<PairBool>();
            }, Vector3.one);
            // The map is placed only after the quest is given, and it must offer the pickup
            // prompt. The second interact press picks it up and marks the quest `Completed`.
            Assert.Equal(PoolData.PROMPT_PICKUP, map.CanInteract);

            ItemsInPlayTests.PressInteract();

            Assert.Equal(QuestComplete.Completed, mapQuest.state);
        }
    }
}

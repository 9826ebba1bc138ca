/*
 * Tests how companions appear and behave in the running engine: a crow spawner drawing its flock
 * from a SpawnPool, a raven pet held back until its DLC is owned, and a quest map that completes
 * its quest when picked up. Each test builds its objects by hand, advances frames through
 * EngineLoop, and checks underscored fields such as _crowFlock and _state to see the result.
 * Shared singletons (DataManager, StaticDataManager, GameData.Instance.questsDefs) are set or
 * cleared inside the tests, and the map test removes its quest definition at the end.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using PathologicalGames;
using PoolNames;
using Quests.Objects;
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CompanionTests : EngineTest
    {
        [Fact]
        public void CrowFlockComesFromThePoolAtTheSpawnerAndGoesBackWhenItIsDisabled()
        {
            // The pool exists before the spawner is ever active, so the flock the spawner makes on
            // activation can come from it.
            var pool = new GameObject("GeneralPool").AddComponent<SpawnPool>();
            var flock = new GameObject("Crows");
            flock.SetActive(false);
            var spawnerObject = new GameObject("Crow Spawner");
            spawnerObject.transform.position = new Vector3(5, 0, 2);
            // The spawner stays inactive while its prefab list and chance are set, because
            // activation is what triggers the spawn checked below.
            spawnerObject.SetActive(false);
            var spawner = spawnerObject.AddComponent<CrowSpawner>();
            spawner.crowFlockPrefabs = new[] { flock };
            // At 100 the test expects a spawn on this activation.
            spawner.spawnChance = 100;

            spawnerObject.SetActive(true);
            // No frame is stepped here, so the flock is already spawned as part of
            // SetActive(true).
            Transform crows = spawner._crowFlock.transform;
            Assert.True(pool.IsSpawned(crows));
            Assert.Same(spawnerObject.transform, crows.parent);
            Assert.Equal(new Vector3(5, 0, 2), crows.position);

            // Disabling the spawner returns the flock to the pool and clears _spawnTried, so the
            // next enable tries to spawn again.
            spawnerObject.SetActive(false);
            Assert.False(pool.IsSpawned(crows));
            Assert.False(spawner._spawnTried);

            // With the reference cleared, re-enabling must get the flock from the pool again, and
            // the test expects the same instance back rather than a new one.
            spawner._crowFlock = null;
            spawnerObject.SetActive(true);
            Assert.Same(crows, spawner._crowFlock.transform);
        }

        // The raven pet is DLC: a player who has it sees it come only once the pack is owned and its spawn time has passed.
        [Fact]
        public void AnOwnedRavenPetComesNearThePlayerOnceItsSpawnTimeHasPassed()
        {
            // The singleton is cleared before Init, so HasRavenPet is set on the data created
            // here.
            DataManager._instance = null;
            DataManager.Init().PlayerData.HasRavenPet = true;
            Make<TalneRex.GameController>();
            var player = MakePlayer(new Vector3(10f, 0f, 0f));
            var raven = Place<RavenPet>(Vector3.zero, r =>
            {
                r.gameObject.AddComponent<MalbersAnimations.Animal>();
                r.spawnTime = 1f;
                r.flyAwayDistance = 100f;
            });

            // Three seconds are well past the spawnTime of 1, yet the raven stays in State.None
            // because the pack is not yet owned.
            EngineLoop.RunSeconds(3f);
            Assert.Equal(RavenPet.State.None, raven._state);

            // This marks the raven pack as owned.
            DLCManager.Instance._steamClient.App.OwnedDlc.Add(DLCManager.Instance.steamRavenPackID);
            // 0.5 s after ownership the raven still waits, and after 1.1 s in total it has
            // appeared, so the 1 s spawn time counts from when the pack became owned.
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(RavenPet.State.None, raven._state);
            EngineLoop.RunSeconds(0.6f);
            Assert.NotEqual(RavenPet.State.None, raven._state);
            // The raven starts at the origin and the player is 10 units away, so a distance of 1.5
            // to 2.5 shows that it moved to the player.
            Assert.InRange(Vector3.Distance(player.transform.position, raven.transform.position), 1.5f, 2.5f);
        }

        [Fact]
        public void AQuestMapIsPickedUpOnceItsQuestIsTakenCompletesItAndFinishesTheLinksOfTheQuestsItLeadsTo()
        {
            var mapQuest = new SRQuest { id = "ID_QuestMapCave" };
            // The raven quest is active and lists the map quest's ID among its objectives, with
            // the value "1".
            var raven = new SRQuest { id = "ID_QuestRavenCave", active = true, objectives = { ["ID_QuestMapCave"] = "1" } };
            var tables = Make<StaticDataManager>();
            StaticDataManager._instance = tables;
            tables._sdQuest = ScriptableObject.CreateInstance<SDQuest>();
            tables._sdQuest._allRecords[mapQuest.id] = mapQuest;
            tables._sdQuest._allRecords[raven.id] = raven;
            var caveOpen = new PairBool { key = "CaveOpen" };
            // The link sits on the second stage, index 1, so finishing the map's links is expected
            // to reach caveOpen through the raven quest.
            var ravenDef = new QuestDef { stages = { new QuestDefStage(), new QuestDefStage { links = { caveOpen } } } };
            GameData.Instance.questsDefs[raven.id] = ravenDef;
            // The group is registered so that GroupIsPlaying can report the loop started by the
            // map.
            MasterAudio.AddSoundGroup("MapLocationLoop", 5f);
            var map = Place<QuestMap>(Vector3.zero, m =>
            {
                new GameObject("Form").transform.SetParent(m.transform, false);
                m.gameObject.AddComponent<QuestPathfindingLocation>();
                m.questID = mapQuest.id;
                m._unfinishLinks = new List<PairBool>();
                m.locationLoopSound = new MasterAudioSound { group = MasterAudioGroupNames.MapLocationLoop, playSound = true };
            }, Box);
            var player = MakePlayer(new Vector3(1f, 0f, 0f));
            Assert.True(map.GetComponent<QuestPathfindingLocation>().locationActive);
            // A null CanInteract means the map offers no prompt while its quest has not been
            // taken.
            Assert.Null(map.CanInteract);

            // Before its quest is taken the map offers nothing: the interact input leaves it be.
            Input.SetButton(Player.InteractButton, true);
            EngineLoop.Step();
            Input.SetButton(Player.InteractButton, false);
            EngineLoop.Step();
            Assert.NotEqual(QuestComplete.Completed, mapQuest.state);
            Assert.False(MasterAudio.GroupIsPlaying("MapLocationLoop"));

            // Once the quest is added, the map offers the pickup prompt, and StartInteract
            // completes the quest and starts its loop sound.
            player.questHandler.AddQuest(mapQuest, null);
            Assert.Equal(PoolData.PROMPT_PICKUP, map.CanInteract);
            Assert.True(map.StartInteract(player));
            Assert.Equal(QuestComplete.Completed, mapQuest.state);
            Assert.True(MasterAudio.GroupIsPlaying("MapLocationLoop"));
            // After the pickup, InteractCallback returns false.
            Assert.False(map.InteractCallback(player));

            map.FinishLink(true);
            Assert.True(caveOpen.Value);
            // The definition is taken back out of the shared GameData table so later tests do not
            // see it.
            GameData.Instance.questsDefs.Remove(raven.id);
        }
    }
}

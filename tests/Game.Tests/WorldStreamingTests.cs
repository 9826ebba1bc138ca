/*
 * These xUnit tests cover world streaming. RangeCheck moves an object between its sector's
 * OutOfRanges list and the world's _inRanges list according to its distance from a center point. A
 * full new game is run so that the in-game frame spawns the zone the player stands in. An actor
 * near the player switches in range only while the mouse ray is on it. Play time reaching
 * RespawnTimerMax raises SpawnEventID.
 */
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The world keeps objects out of range in their sector and brings them in when the range center comes near.
    public class WorldStreamingTests : EngineTest
    {
        /// <summary>
        /// Clears the DataManager singleton before Init, so each test gets a fresh WorldData
        /// instead of one left over from an earlier test.
        /// </summary>
        static WorldData NewWorld()
        {
            DataManager._instance = null;
            return DataManager.Init().WorldData;
        }

        [Fact]
        public void AnObjectComesInRangeAndGoesBackToItsSector()
        {
            WorldData world = NewWorld();
            SECTR_Sector zone = Make<SECTR_Sector>("Zone0");
            zone.SectorIndex = 0;
            SectorSpawner.Get().ZoneList.Add(zone);
            SectorData sector = new SectorData { _sectorIndex = 0, _sectorName = "Zone0" };
            world._allSectorData[0] = sector;
            ObjectData rock = new ObjectData("Rock", 10f, new Vector3(5f, 0f, 0f), Quaternion.identity, false);
            // The zone, the SectorData and the rock all use index 0 and the name Zone0, which ties
            // them together.
            rock.SetSectorIndex(0, "Zone0");
            sector.OutOfRanges.Add(rock);

            var modeObject = new GameObject("InGameMode");
            // The GameObject is inactive, so Unity doesn't call Awake on the added component. The
            // test only needs an instance to pass to RangeCheck.
            modeObject.SetActive(false);
            InGameMode openWorld = modeObject.AddComponent<InGameMode>();

            // With the center at the origin, the rock is 5 units away and is expected to come in
            // range.
            world.RangeCheck(openWorld, Vector3.zero);
            Assert.Contains(rock, world._inRanges);
            Assert.DoesNotContain(rock, sector.OutOfRanges);
            Assert.Equal(ObjectData.Location.WorldInRange, rock.CurrentLocation);

            // With the center at x=100, the rock is 95 units away and is expected to return to its
            // sector's list.
            world.RangeCheck(openWorld, new Vector3(100f, 0f, 0f));
            Assert.DoesNotContain(rock, world._inRanges);
            Assert.Contains(rock, sector.OutOfRanges);
            Assert.Equal(ObjectData.Location.WorldOutOfRange, rock.CurrentLocation);
        }

        // The in-game mode's frame streams the world around the main player: the zone the player stands in spawns, its rock comes in range.
        [Fact]
        public void TheInGameFrameSpawnsTheSectorAroundThePlayer()
        {
            GameMain gameMain = FirstScene.Build();
            EngineLoop.RunSeconds(8f);
            AcceptEula(gameMain);
            ObjectData rock = new ObjectData("Rock", 10f, new Vector3(5f, 0f, 0f), Quaternion.identity, false);
            // The world's zone and its data as the world scene comes in, once the new game has set up the world's data.
            System.Action<GameScene> worldScene = null;
            worldScene = scene =>
            {
                if (scene != GameScene.World) return;
                // Unsubscribing keeps a later world load from adding a second Zone0.
                gameMain.onSceneLoaded -= worldScene;
                SECTR_Sector zone = Make<SECTR_Sector>("Zone0");
                SectorSpawner.Get().ZoneList.Add(zone);
                SectorData sector = new SectorData { _sectorIndex = 0, _sectorName = "Zone0" };
                WorldData.Get()._allSectorData[0] = sector;
                rock.SetSectorIndex(0, "Zone0");
                sector.OutOfRanges.Add(rock);
            };
            gameMain.onSceneLoaded += worldScene;
            gameMain.NewGame(Difficulty.Veteran);
            // Steps up to 60 frames and stops early once the mode is InGameMode.
            for (int frame = 0; frame < 60 && !(gameMain.CurrentMode is InGameMode); frame++)
                EngineLoop.Step();

            // Two more frames let the in-game frame run its streaming.
            EngineLoop.Run(2);
            Assert.Contains(0, SectorSpawner.Get()._spawnedSectors);
            Assert.Equal(ObjectData.Location.WorldInRange, rock.CurrentLocation);
        }

        [Fact]
        public void AnActorNearThePlayerComesInRangeOnlyUnderTheMousePointer()
        {
            NewWorld();
            MakePlayer(Vector3.zero);
            var camera = new GameObject("MainCamera") { tag = "MainCamera" }.AddComponent<Camera>();
            // A Unity camera faces +z by default. A ray from the screen center therefore runs from
            // (5,1,-10) through (5,1,5) and hits the wolf's 2-unit box.
            camera.transform.position = new Vector3(5f, 1f, -10f);
            Actor wolf = Place<Actor>(new Vector3(5f, 1f, 5f), null, new Vector3(2f, 2f, 2f));
            // The wolf is about 7.1 units from the player at the origin, which is inside the
            // 20-unit radius.
            var data = new ActorData { _position = wolf.transform.position, InRangeRadius = 20f, CurrentLocation = ObjectData.Location.WorldOutOfRange };
            data.ResetActor(wolf);
            // The pointer that casts the mouse ray each frame, as the scene holds it.
            Make<TalneRex.Data.StaticDataEditor.Mouse>();
            Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
            // One frame lets the Mouse component cast its ray from the new pointer position.
            EngineLoop.Step();
            data.SwitchInRange();
            // Records the state produced while the pointer is on the wolf.
            bool underPointer = data.enabled;
            data.SwitchInRange();

            // A pointer at the bottom-left corner angles the ray away from the wolf.
            Input.SetMousePosition(Vector3.zero);
            EngineLoop.Step();
            data.SwitchInRange();

            Assert.True(underPointer);
            Assert.False(data.enabled);
        }

        [Fact]
        public void PlayTimeBringsARespawnEvent()
        {
            WorldData world = NewWorld();
            uint before = world.SpawnEventID;

            // Half of RespawnTimerMax is not enough to raise the event.
            world.Update(WorldDefine.RespawnTimerMax / 2f);
            Assert.Equal(before, world.SpawnEventID);

            // The second half reaches the maximum, so the ID rises by one and the timer resets to
            // zero.
            world.Update(WorldDefine.RespawnTimerMax / 2f);
            Assert.Equal(before + 1, world.SpawnEventID);
            Assert.Equal(0f, world.RespawnTimer);
        }
    }
}

/*
 * Exercises world streaming in the test engine: region loaders and additive scenes that react to
 * where the player stands, navmesh tiles that register with NavMeshStream while enabled, a timed
 * rigidbody freeze, and scene addressables spawned from saved placements. Each test moves the
 * player or toggles objects, runs the engine loop for a few frames or seconds so triggers and
 * enable-time code can act, and then reads the resulting state. Shared singletons that a test
 * changes, such as SceneRefStorage entries and DataManager, are reset in finally blocks.
 */
using System;
using TalneRex.Data;
using TalneRex.Manager;
using TalneRex.Streaming;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // Streaming: regions and navmesh tiles that come and go as the player moves.
    public class StreamingTests : EngineTest
    {
        [Fact]
        public void RegionLoadsWhenThePlayerEntersItsTriggerAndDetachesAtTheExitTrigger()
        {
            // The player starts 30 units out, and the first assertion shows the region unloaded
            // there. Three frames let the physics overlap settle before each check.
            var player = MakePlayer(new Vector3(30f, 0f, 0f));
            var exit = Place<ExternalTrigger>(new Vector3(0f, 0f, 10f), null, Box);
            // The setup callback adds the SECTR_RegionLoader this trigger drives and names the
            // ExternalTrigger 10 units along z as the one that detaches the region.
            var loader = Place<DetachRegionLoaderTrigger>(Vector3.zero, t =>
            {
                t.gameObject.AddComponent<SECTR_RegionLoader>();
                t.externalExitTrigger = exit;
            }, Box);
            EngineLoop.Run(3);
            Assert.False(loader._regionLoader.IsRegionLoaded);

            player.transform.position = Vector3.zero;
            EngineLoop.Run(3);
            Assert.True(loader._regionLoader.IsRegionLoaded);

            // Stepping onto the exit trigger's spot unloads the region again.
            player.transform.position = new Vector3(0f, 0f, 10f);
            EngineLoop.Run(3);
            Assert.False(loader._regionLoader.IsRegionLoaded);
        }

        [Fact]
        public void NavMeshTilesAreCountedWhileTheirObjectsAreEnabled()
        {
            var tile = new GameObject("Tile");
            // The object is inactive while the tile coordinates are set, so the NavMeshRef already
            // knows its tile when it is enabled.
            tile.SetActive(false);
            var navRef = tile.AddComponent<NavMeshRef>();
            navRef.tileX = 3; navRef.tileZ = 2;
            tile.SetActive(true);

            NavMeshStream stream = NavMeshStream.Inst;
            // Tile keys put z in the high 16 bits and x in the low bits: for x 3 and z 2, (2 <<
            // 16) | 3 = 131072 + 3 = 131075.
            Assert.Contains(2 << 16 | 3, stream._loadedTiles);
            // World x 778 and z 517 (3·256 + 10 and 2·256 + 5) are expected to fall in tile 3, 2
            // with 256-unit tiles, which gives the same key.
            Assert.Equal(2 << 16 | 3, stream.NavMeshTileIndex(3 * 256f + 10f, 2 * 256f + 5f));

            // Disabling the object takes the key out of the loaded set.
            tile.SetActive(false);
            Assert.DoesNotContain(2 << 16 | 3, stream._loadedTiles);
        }

        [Fact]
        public void ATileIsLoadedOnlyWhereItsSceneStreamedANavMeshAndItIsNotExcluded()
        {
            var go = new GameObject("NavMeshStream");
            // The stream is built inactive so its excluded tile list is in place before it
            // enables.
            go.SetActive(false);
            var stream = go.AddComponent<NavMeshStream>();
            stream.excludeTiles = new[] { new Vector2Int(1, 0) };
            go.SetActive(true);
            // A scene two tiles wide and one high, with navmesh streamed for both tiles. Tile 0,0
            // counts as loaded. Tile 1,0 is streamed but excluded. Tile 2,0 lies past the width.
            SceneRefStorage.Inst.nameToRef["Valley"] = new SceneRef { tileWidth = 2, tileHeight = 1, navMeshStreamed = new[] { true, true } };
            try
            {
                Assert.True(stream.IsNavMeshTileLoaded(0, 0, "Valley"));
                Assert.False(stream.IsNavMeshTileLoaded(1, 0, "Valley"));
                Assert.False(stream.IsNavMeshTileLoaded(2, 0, "Valley"));
                // This overload takes a world position. Cave was not added to nameToRef, and the
                // call returns InvalidTileIndex for it.
                Assert.Equal(NavMeshStream.InvalidTileIndex, stream.IsNavMeshTileLoaded(new Vector3(10f, 0f, 10f), "Cave"));
            }
            finally { SceneRefStorage.Inst.nameToRef.Remove("Valley"); }
        }

        [Fact]
        public void ARigidbodyHeldFrozenAtStartIsLetGoWhenItsTimerRunsOut()
        {
            var go = new GameObject("Crate");
            // Both components are configured while the object is inactive, so freezeOnStart and
            // the one-second timer are in place when it wakes.
            go.SetActive(false);
            var rb = go.AddComponent<Rigidbody>();
            var freeze = go.AddComponent<FreezeRigidbodyTimed>();
            freeze.freezeOnStart = true;
            freeze.freezeTimer = 1f;
            go.SetActive(true);

            EngineLoop.RunSeconds(0.5f);
            Assert.True(rb.isKinematic);

            // Half a second in, the body is still kinematic. At 1.5 seconds the timer has run out,
            // the body is released and the component drops its _rb reference.
            EngineLoop.RunSeconds(1f);
            Assert.False(rb.isKinematic);
            Assert.Null(freeze._rb);
        }

        // The way in loads the scene beside the world; the way out records where the player comes back out. No code of the
        // game unloads the scene on the way out (AdditiveScene.ExitAdditiveScene only sets the checkpoint and may save).
        [Fact]
        public void AnAdditiveSceneLoadsWhenThePlayerEntersItsTriggerAndItsExitRecordsTheWayOut()
        {
            // Builds the game and runs eight seconds so the menu scene is up; that scene is later
            // expected as the recorded exit scene.
            FirstScene.Build();
            EngineLoop.RunSeconds(8f);
            var player = MakePlayer(new Vector3(30f, 0f, 0f));
            var back = new GameObject("CaveReturn").transform;
            // The return point sits under a LevelInfo named Outdoor. On entry its name,
            // CaveReturn, is recorded as where to come back out.
            back.SetParent(Make<LevelInfo>("Outdoor").transform, false);
            Place<SceneAdditiveLoadTrigger>(Vector3.zero, t => { t.sceneName = "Cave"; t.returnSpawnPoint = back; }, Box);
            EngineLoop.Run(3);
            Assert.False(SceneManager.GetSceneByName("Cave").isLoaded);

            player.transform.position = Vector3.zero;
            EngineLoop.Run(3);
            Scene cave = SceneManager.GetSceneByName("Cave");
            Assert.True(cave.isLoaded);
            // Static fields on AdditiveSceneEnter hold the return spawn point's name and the scene
            // it was entered from.
            Assert.Equal("CaveReturn", AdditiveSceneEnter.enterSpawnPoint);
            Assert.Equal(FirstScene.MenuScene, AdditiveSceneEnter.enterExitScene);

            // The cave's contents, as its scene would hold them.
            var entry = new GameObject("CaveEntry").transform;
            entry.position = new Vector3(0f, 0f, 18f);
            // New objects land in the active scene, so the loop below moves them into the loaded
            // cave scene.
            var scene = new GameObject("Cave").AddComponent<AdditiveScene>();
            scene.spawnPoints = new[] { entry };
            var exit = Place<ExitAdditiveScene>(new Vector3(0f, 0f, 20f), t => t.additiveScene = scene, Box);
            foreach (var go in new[] { scene.gameObject, entry.gameObject, exit.gameObject })
                SceneManager.MoveGameObjectToScene(go, cave);

            player.transform.position = new Vector3(0f, 0f, 20f);
            EngineLoop.Run(3);
            // Stepping on the exit at z 20 records the active scene's main checkpoint at the
            // cave's first spawn point, CaveEntry at z 18.
            var data = CheckpointSystem.GetMainCheckpointData(SceneManager.GetActiveScene());
            Assert.True(data.hasTransform);
            Assert.Equal("CaveEntry", data.locationName);
            Assert.Equal(new Vector3(0f, 0f, 18f), data.position);
        }

        [Fact]
        public void SceneAddressablesSpawnTheirPrefabsWhereTheSceneSavedThem()
        {
            // The DataManager singleton is set to one holding empty WorldData, so the spawn has
            // world data to mark dirty. It is cleared in finally.
            DataManager._instance = new DataManager { _worldData = new WorldData() };
            try
            {
                var prefab = new GameObject("Crate");
                // The prefab is registered under the key crate both in AssetLinks and in
                // Addressables, so the scene entry can be resolved by key.
                AssetLinks._guids[prefab] = "crate";
                UnityEngine.AddressableAssets.Addressables.Register("crate", prefab);
                var placeholder = new GameObject("Crate placeholder");
                var scene = Make<SceneAddressables>();
                scene.addressables = new[] { new SceneAddressables.SceneAddressable { sceneObject = placeholder, prefab = prefab, position = new Vector3(5f, 0f, 2f), rotation = Quaternion.identity } };

                EngineLoop.Run(4);
                GameObject spawned = scene.addressables[0].sceneObject;
                // The entry's sceneObject is replaced by a new instance at the saved position (5,
                // 0, 2). The placeholder is destroyed; Unity's overloaded == reports a destroyed
                // object as null. World data is flagged dirty.
                Assert.True(spawned != null && spawned != prefab);
                Assert.Equal(new Vector3(5f, 0f, 2f), spawned.transform.position);
                Assert.True(placeholder == null);
                Assert.True(WorldData.Get()._isDirty);
            }
            finally { DataManager._instance = null; }
        }
    }
}

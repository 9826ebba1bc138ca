/*
 * Tests for pooling. One checks a timed despawn component that returns a spawned effect to its
 * SpawnPool, after which the pool reuses the same instance. Another checks that a boss add is only
 * switched off, not destroyed. A third checks that RecycleList hands back cleared lists, and the
 * last that DespawnAndDestroy takes an instance out of its pool for good.
 */
using PathologicalGames;
using TalneRex.Utility;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PoolingTests : EngineTest
    {
        [Fact]
        public void PooledEffectDespawnsAfterItsTimerAndIsReused()
        {
            var pool = new GameObject("ParticlesPool").AddComponent<SpawnPool>();
            var prefab = new GameObject("Spark");
            // The prefab is kept inactive so that only spawned copies run their despawn timer.
            prefab.SetActive(false);
            var despawn = prefab.AddComponent<DespawnPoolObject>();
            despawn.despawnTimer = 0.5f;
            despawn.pool = PoolNames.PoolManagerPoolNames.Particles;

            Transform first = pool.Spawn(prefab.transform);
            // With a 0.5 s timer, the effect is still spawned at 0.25 s. At 0.75 s it is back in
            // the pool and inactive.
            EngineLoop.RunSeconds(0.25f);
            Assert.True(pool.IsSpawned(first));
            EngineLoop.RunSeconds(0.5f);
            Assert.False(pool.IsSpawned(first));
            Assert.False(first.gameObject.activeSelf);

            Transform second = pool.Spawn(prefab.transform);
            // The next spawn returns the very transform that was despawned, active again.
            Assert.Same(first, second);
            Assert.True(second.gameObject.activeSelf);
        }

        [Fact]
        public void BossAddsAreOnlySwitchedOffToBeReactivatedLater()
        {
            var add = new GameObject("Add");
            add.SetActive(false);
            var despawn = add.AddComponent<DespawnPoolObject>();
            despawn.despawnTimer = 0.1f;
            despawn.pool = PoolNames.PoolManagerPoolNames.BossAdd;
            despawn.disableComponentOnDespawn = true;
            // With a 0.1 s timer, at 0.2 s the add is inactive and its despawn component is
            // disabled. The object itself still exists, which the UnityEngine.Object comparison
            // against null checks.
            add.SetActive(true);
            EngineLoop.RunSeconds(0.2f);
            Assert.False(add.activeSelf);
            Assert.True(add != null);
            Assert.False(despawn.enabled);
        }

        [Fact]
        public void RecycledListsComeBackEmptyAndAreReused()
        {
            var recycle = new RecycleList<int>();
            var list = recycle.Request();
            list.Add(3);
            recycle.Return(list);
            // A list that was returned comes back empty as the same instance. A second Request
            // while that one is out yields a different list.
            var again = recycle.Request();
            Assert.Same(list, again);
            Assert.Empty(again);
            Assert.NotSame(again, recycle.Request());
        }

        // An outfit taken off leaves its pool for good: the pool hands out a new one, never the one being destroyed.
        [Fact]
        public void AnInstanceDespawnedAndDestroyedIsNotHandedOutAgain()
        {
            var pool = new GameObject("ObjectsPool").AddComponent<SpawnPool>();
            var prefab = new GameObject("Outfit");
            prefab.SetActive(false);
            Transform worn = pool.Spawn(prefab.transform);

            // The next spawn is requested straight after the despawn-and-destroy. The destroyed
            // instance is checked against null only after a step, and a live, spawned instance
            // must come out instead.
            SpawnPoolMaster.self.DespawnAndDestroy(Item.poolName, worn);
            Transform next = pool.Spawn(prefab.transform);
            EngineLoop.Step();
            Assert.True(worn == null);
            Assert.True(next != null);
            Assert.True(pool.IsSpawned(next));
        }
    }
}

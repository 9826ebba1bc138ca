using PathologicalGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CompanionTests : EngineTest
    {
        [Fact]
        public void CrowFlockComesFromThePoolAtTheSpawnerAndGoesBackWhenItIsDisabled()
        {
            var pool = new GameObject("GeneralPool").AddComponent<SpawnPool>();
            var flock = new GameObject("Crows");
            flock.SetActive(false);
            var spawnerObject = new GameObject("Crow Spawner");
            spawnerObject.transform.position = new Vector3(5, 0, 2);
            spawnerObject.SetActive(false);
            var spawner = spawnerObject.AddComponent<CrowSpawner>();
            spawner.crowFlockPrefabs = new[] { flock };
            spawner.spawnChance = 100;

            spawnerObject.SetActive(true);
            Transform crows = spawner._crowFlock.transform;
            Assert.True(pool.IsSpawned(crows));
            Assert.Same(spawnerObject.transform, crows.parent);
            Assert.Equal(new Vector3(5, 0, 2), crows.position);

            spawnerObject.SetActive(false);
            Assert.False(pool.IsSpawned(crows));
            Assert.False(spawner._spawnTried);

            spawner._crowFlock = null;
            spawnerObject.SetActive(true);
            Assert.Same(crows, spawner._crowFlock.transform);
        }
    }
}

/*
 * Tests build destructible-world components, trigger each one with a single call, then advance the
 * engine loop with Step or RunSeconds and check the results. The effects covered are fracture
 * zones collapsing along their links and a fade manager removing timed chunks. They also include a
 * crate exploding into pooled fire that damages a nearby character, a timed bomb pushing
 * rigidbodies and then hiding, and a collapsing fracture target shaking the player's camera.
 */
using System.Collections.Generic;
using TalneRex.FX;
using UltimateFracturing;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DestructiblesTests : EngineTest
    {
        /// <summary>
        /// Each zone gets its own FracturedObject target, named after the zone plus " Fractured",
        /// and an empty connectedZones list so tests can add links directly.
        /// </summary>
        static FracturedObjectZone Zone(string name)
        {
            var zone = Make<FracturedObjectZone>(name);
            zone.target = new GameObject(name + " Fractured").AddComponent<FracturedObject>();
            zone.connectedZones = new List<FracturedObjectZone>();
            return zone;
        }

        [Fact]
        public void CollapsingABaseBringsDownWhatStandsOnIt()
        {
            var roof = Zone("Roof");
            var wall = Zone("Wall");
            var separate = Zone("Tower");
            // Only the wall links to the roof, so the unlinked Tower is expected to stay standing.
            wall.connectedZones.Add(roof);
            wall.colliders = new GameObject("Wall Colliders");
            var rubble = new GameObject("Intact Wall Mesh");
            wall.destroyOnCollapse = new[] { rubble };

            // The assertions are read after one Step, and Unity's destroyed objects compare equal
            // to null, which is how the rubble's removal is checked.
            wall.CollapseConnected();
            EngineLoop.Step();

            Assert.True(wall._collapsed && roof._collapsed);
            Assert.Equal(1f, roof.target.PercentBroken);
            Assert.False(separate._collapsed);
            Assert.False(wall.colliders.activeSelf);
            Assert.True(rubble == null);
        }

        [Fact]
        public void ChunkFadeManagerRemovesChunksWhenTheirTimeIsUp()
        {
            var manager = Make<ChunkFadeManager>();
            var slow = new GameObject("Chunk").AddComponent<DieTimer>();
            slow.SecondsToDie = 1f;
            var sinking = new GameObject("Sinking Chunk").AddComponent<DieTimer>();
            sinking.SecondsToDie = 10f;
            // The slow chunk goes through AddChunk, while the sinking one goes straight into
            // instaDieTimers with a 10 s timer.
            manager.AddChunk(slow);
            manager.instaDieTimers.Add(sinking);

            // After 0.5 s the 1 s chunk remains but the 10 s insta chunk is already gone, so that
            // list does not wait for SecondsToDie.
            EngineLoop.RunSeconds(0.5f);
            Assert.True(slow != null);
            Assert.True(sinking == null);
            // A total of 0.5 + 0.6 = 1.1 s passes the slow chunk's 1 s.
            EngineLoop.RunSeconds(0.6f);
            Assert.True(slow == null);
        }

        [Fact]
        public void SimpleDestructibleBreaksIntoItsDebrisAndHurtsWhoStandsInItsFire()
        {
            // The pool is created first so its count can be read after Explode to show the fire
            // was spawned through it.
            PathologicalGames.PoolManager.Pools.Create("Particles");
            var fire = new GameObject("Fire");
            var shape = fire.AddComponent<ParticleSystem>().shape;
            shape.radius = 2f;
            fire.AddComponent<ParticleEffectConstant>();
            AudioConstants.ConstantPrefabs[0] = fire.transform;
            var victim = new GameObject("Victim").AddComponent<Character>();
            // The victim at x = 1 lies within the fire shape's radius of 2 around the origin spawn
            // point, and health drops from 100 to 90.
            victim.transform.position = new Vector3(1f, 0f, 0f);
            victim.Data.MaxHealth = victim.Data.Health = 100f;

            var crate = Make<SimpleDestructible>("Crate");
            crate.gameObject.AddComponent<BoxCollider>();
            var mesh = crate.gameObject.AddComponent<MeshRenderer>();
            var point = new GameObject("Point").transform;
            point.position = new Vector3(0f, 0f, 0f);
            crate.destructPoints = new[] { new SimpleDestructible.DestructPoint { spawnObject = new PoolNames.PoolManagerObj { transform = fire.transform }, spawnPoint = point } };

            // No loop step follows, so the disable, spawn and damage are expected within the
            // Explode call.
            crate.Explode();
            Assert.True(crate._exploded);
            Assert.False(mesh.enabled || crate.GetComponent<BoxCollider>().enabled);
            Assert.Equal(1, PathologicalGames.PoolManager.Pools["Particles"].Count);
            Assert.Equal(90f, victim.Health);
        }

        [Fact]
        public void SimpleBombPushesTheBodiesAroundItWhenItsTimerIsUpThenHides()
        {
            var bomb = Place<SimpleBomb>(Vector3.zero, b =>
            {
                b.explodeTimer = 1f; b.radius = 5f; b.power = 100f;
                new GameObject("Shell").AddComponent<Rigidbody>().transform.SetParent(b.transform, false);
            });
            var crate = new GameObject("Crate");
            crate.transform.position = new Vector3(2f, 0f, 0f);
            crate.AddComponent<BoxCollider>();
            var body = crate.AddComponent<Rigidbody>();
            // Gravity is off so the crate's velocity stays zero until the blast pushes it.
            body.useGravity = false;

            // Explode starts the 1 s timer: the crate is still at rest after 0.5 s, and after 1.5
            // s in total it moves along +x, away from the bomb, inside radius 5.
            bomb.Explode();
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(Vector3.zero, body.velocity);
            EngineLoop.RunSeconds(1f);

            Assert.True(body.velocity.x > 0f);
            Assert.False(bomb.gameObject.activeSelf);
        }

        // A breaking zone in the world shakes the camera rig on the player made from his data in a new game, which it finds as it starts.
        [Fact]
        public void ABreakingZoneShakesTheNewGamesPlayerCamera()
        {
            FracturedObjectZone zone = null;
            Player player = CutsceneTests.NewGameInTheWorld(() =>
            {
                zone = Zone("Wall");
                zone.target.transform.SetParent(new GameObject("Wall Container").transform, false);
            });
            var camera = player.GetComponent<TPCamera.ThirdPersonCameraController>();
            EngineLoop.Step();
            // The shake state is captured after one Step but before the collapse, so any shake
            // afterwards comes from CollapseTarget.
            bool still = camera._shakeTime == 0f;

            zone.target.CollapseTarget();
            EngineLoop.Step();

            Assert.True(still);
            Assert.True(camera._shakeTime > 0f);
        }
    }
}

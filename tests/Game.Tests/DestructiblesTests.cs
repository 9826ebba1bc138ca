using System.Collections.Generic;
using UltimateFracturing;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DestructiblesTests : EngineTest
    {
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
            wall.connectedZones.Add(roof);
            wall.colliders = new GameObject("Wall Colliders");
            var rubble = new GameObject("Intact Wall Mesh");
            wall.destroyOnCollapse = new[] { rubble };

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
            manager.AddChunk(slow);
            manager.instaDieTimers.Add(sinking);

            EngineLoop.RunSeconds(0.5f);
            Assert.True(slow != null);
            Assert.True(sinking == null);
            EngineLoop.RunSeconds(0.6f);
            Assert.True(slow == null);
        }
    }
}

using TalneRex.FX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FxTests : EngineTest
    {
        [Fact]
        public void FullscreenFadeCoversOverFramesAndShowsTheScreenAgain()
        {
            var fade = Make<FullscreenFade>();
            Assert.Same(fade, FullscreenFade.Instance);

            fade.FadeIn(1f, false);
            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(fade.alpha, 0.1f, 0.95f);
            EngineLoop.RunSeconds(0.6f);
            Assert.Equal(1f, fade.alpha);

            fade.FadeOut(0.5f, true);
            EngineLoop.RunSeconds(0.6f);
            Assert.Equal(0f, fade.alpha);
        }

        [Fact]
        public void DeathSequencerPutsItsMaterialsOnOnceAndGivesTheOriginalsBack()
        {
            var body = new GameObject("Body");
            var skin = body.AddComponent<MeshRenderer>();
            var original = new Material(Shader.Find("Standard")) { name = "Skin" };
            skin.sharedMaterials = new[] { original };
            body.SetActive(false);
            var sequencer = body.AddComponent<DeathMaterialSequencer>();
            sequencer.stoneMaterial = new Material(Shader.Find("Stone")) { name = "Stone" };
            sequencer.deathMaterial = new Material(Shader.Find("Death")) { name = "Death" };
            body.SetActive(true);

            sequencer.TimeSync(0.1f);
            Assert.Equal("Stone", skin.sharedMaterial.name.Replace(" (Instance)", ""));
            skin.sharedMaterial = original;
            sequencer.TimeSync(0.5f);
            Assert.Same(original, skin.sharedMaterial);

            sequencer.ResetMaterials();
            Assert.Same(original, skin.sharedMaterials[0]);
            Assert.False(sequencer._applied);
        }
    }
}

/*
 * Drives the game's visual-effect components through the engine loop: an effect sequence that
 * switches off player post effects, full-screen fades, death material swaps and their timeline,
 * time dilation, the god-vision tendril, and material-float glows. Each test builds components
 * with Make, or on an inactive object configured before activation. It advances time with Step,
 * Run or RunSeconds, then reads fields or material properties. Mid-fade values are checked with
 * ranges because frame steps only land near a given time, while end values are exact.
 */
using TalneRex.FX;
using TalneRex.Manager;
using TalneRex.Utility;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

namespace Game.Tests
{
    public class FxTests : EngineTest
    {
        [Fact]
        public void AnEffectSequenceTurnsOffThePlayersPostEffectsStatBarAndSafetyVolume()
        {
            var cameraEffects = Make<CameraEffectsManager>();
            var statBar = Make<StatBar>();
            // Parented under a camera object and lifted 3 up, so the final assert can show that
            // the effect moves it back to zero.
            var safety = Make<SafetyVolume>("Safety", new GameObject("Camera"));
            safety.transform.localPosition = new Vector3(0f, 3f, 0f);
            var effect = Make<EffectController>();
            effect.sequence = new System.Collections.Generic.List<EffectController.EffectValues>
            {
                new EffectController.EffectValues { type = EffectController.EffectEventType.PlayerPostEffects, boolValue = false }
            };

            // The sequence's single event is PlayerPostEffects with boolValue false. One step must
            // clear all three camera-effect flags, hide the stat bar, and leave the safety volume
            // both inactive and disabled.
            effect.Play();
            EngineLoop.Step();

            Assert.False(cameraEffects._playerPhysicalEffects || cameraEffects._playerDisplacementEffects || cameraEffects._playerStatEffects);
            Assert.False(statBar.gameObject.activeSelf);
            Assert.False(safety.gameObject.activeSelf || safety.enabled);
            Assert.Equal(Vector3.zero, safety.transform.localPosition);
        }

        [Fact]
        public void FullscreenFadeCoversOverFramesAndShowsTheScreenAgain()
        {
            var fade = Make<FullscreenFade>();
            // Making the component is enough for it to be returned by FullscreenFade.Instance.
            Assert.Same(fade, FullscreenFade.Instance);

            fade.FadeIn(1f, false);
            EngineLoop.RunSeconds(0.5f);
            // Halfway through a one-second fade, alpha lies between 0.1 and 0.95. After another
            // 0.6 s (1.1 s in total, past the end) it must be exactly 1.
            Assert.InRange(fade.alpha, 0.1f, 0.95f);
            EngineLoop.RunSeconds(0.6f);
            Assert.Equal(1f, fade.alpha);

            // A 0.5 s fade-out checked 0.6 s later, so alpha must have reached exactly 0.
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
            // Unity appends " (Instance)" to the names of instantiated material copies, so the
            // suffix is stripped before comparing.
            Assert.Equal("Stone", skin.sharedMaterial.name.Replace(" (Instance)", ""));
            // With the original put back by hand, a later TimeSync must leave it in place: the
            // sequencer applies its materials once.
            skin.sharedMaterial = original;
            sequencer.TimeSync(0.5f);
            Assert.Same(original, skin.sharedMaterial);

            // Hands back the original materials and clears _applied, so a later run can apply them
            // again.
            sequencer.ResetMaterials();
            Assert.Same(original, skin.sharedMaterials[0]);
            Assert.False(sequencer._applied);
        }

        [Fact]
        public void DeathMaterialAnimationRunsItsTimelineToTheEndAndHidesTheBody()
        {
            // Made first so GlowEffect.s_Instance exists for the godray check below.
            Make<GlowEffect>();
            var skin = Make<MeshRenderer>("Body");
            skin.sharedMaterials = new[] { new Material(Shader.Find("Standard")) { name = "Skin" } };
            var sequencerObject = new GameObject("Death Sequencer");
            sequencerObject.SetActive(false);
            var sequencer = sequencerObject.AddComponent<DeathMaterialSequencer>();
            sequencer.renderers = new Renderer[] { skin };
            sequencer.stoneMaterial = new Material(Shader.Find("Stone")) { name = "Stone" };
            sequencer.skinSwapper = sequencerObject.AddComponent<SkinSwapper>();
            sequencer.skinSwapper.sharedMaterial = new Material(Shader.Find("Tattoo"));
            sequencer.skinSwapper.sharedMaterial2 = new Material(Shader.Find("Tattoo"));
            sequencerObject.SetActive(true);

            var animation = Make<DeathMaterialAnimation>();
            animation.deathMaterialSequencer = sequencer;
            animation.playableDirector = animation.gameObject.AddComponent<PlayableDirector>();
            // A fixed one-second timeline, so the two 0.6 s runs end before and after its end.
            animation.playableDirector.playableAsset = new TimelineAsset { durationMode = TimelineAsset.DurationMode.FixedLength, fixedDuration = 1.0 };
            animation.effectStartTimeScale = 1f;
            animation.attachedEffects = new[] { new DeathMaterialAnimation.AttachedEffect { name = "Eyes", inRange = new MinMaxRange(0.1f, 0.4f), outRange = new MinMaxRange(0.6f, 0.9f) } };
            animation.tattooGlowInRange = animation.bodyGlowInRange = new MinMaxRange(0f, 0.5f);
            animation.tattooGlowMaxBrightness = 2f;
            animation.bodyGlowMaxBrightness = 1f;
            // Glows rise over the first half of normalized time and fall over the second. The body
            // renderer is hidden at 0.8.
            animation.neoFurFadeOut = animation.tattooGlowOutRange = animation.bodyGlowOutRange = new MinMaxRange(0.5f, 1f);
            animation.hideOriginalRendererNormalizedTime = 0.8f;

            animation.Play();
            EngineLoop.RunSeconds(0.6f);
            Assert.True(animation._isPlaying);
            Assert.Equal("Eyes", GlowEffect.s_Instance.targetedDeathGodrays[0].name);
            // At 0.6 s the tattoo material on the skin swapper reads its full brightness of 2. The
            // skin's own instanced material reads 0.72 to three decimals.
            Assert.Equal(2f, sequencer.skinSwapper.sharedMaterial.GetFloat("_Glow"));
            Assert.Equal(0.72f, skin.material.GetFloat("_Glow"), 3);
            Assert.True(skin.enabled);

            // At 1.2 s, past both the 0.8 hide point and the 1 s end, the body renderer is off and
            // playback has stopped.
            EngineLoop.RunSeconds(0.6f);
            Assert.False(skin.enabled);
            Assert.False(animation._isPlaying);
        }

        [Fact]
        public void TimeDilationSlowsTimeAndBringsItBack()
        {
            Make<PostProcessController>();
            var dilation = Make<TimeDilation>();
            var init = dilation.Init();
            // Init is drained by hand rather than started as a coroutine, so dilation is ready
            // before the first frame.
            while (init.MoveNext()) { }

            // The test object is passed as the requester, and EndTimeScaleDilation later passes
            // the same object.
            dilation.StartTimeScaleDilation(this);
            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(TimeDilation.defaultScale, Time.timeScale);
            // The fixed step scales with the time scale from a base of 0.02, compared to five
            // decimals.
            Assert.Equal(TimeDilation.defaultScale * 0.02f, Time.fixedDeltaTime, 5);

            dilation.EndTimeScaleDilation(this);
            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(dilation.TimeDilationActive);
        }

        [Fact]
        public void TimeDilationHeldPastItsCountUpStillEndsAndSlowsTimeAgain()
        {
            Make<PostProcessController>();
            var dilation = Make<TimeDilation>();
            var init = dilation.Init();
            while (init.MoveNext()) { }

            dilation.StartTimeScaleDilation(this);
            // A 4 s hold, then a 4 s release, must still return timeScale to 1. The state left by
            // the long hold must also not stop the next start from slowing time again.
            EngineLoop.RunSeconds(4f);
            dilation.EndTimeScaleDilation(this);
            EngineLoop.RunSeconds(4f);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(dilation.TimeDilationActive);

            dilation.StartTimeScaleDilation(this);
            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(TimeDilation.defaultScale, Time.timeScale);
        }

        [Fact]
        public void GodVisionSendsATendrilTowardsTheBossAndRises()
        {
            var boss = new GameObject("Boss");
            // Ten units ahead on z; GodVision finds the boss through the "Boss" entry in
            // sceneReferences.
            boss.transform.position = new Vector3(0f, 0f, 10f);
            var holder = new GameObject("God");
            var vision = Make<GodVision>("God Vision", holder);
            vision.sceneReferences = new[] { "Boss" };
            vision.tendrillEffect = new PoolNames.PoolManagerObj { transform = new GameObject("Tendril").transform };
            vision.tendrillSpeedCurve = AnimationCurve.Constant(0f, 1f, 1f);
            vision.height = 5f; vision.heightUpChangeSpeed = 0.01f; vision.heightUpSpeedMax = 0.1f; vision.heightDownSpeed = 0.1f;
            vision.restartDistance = 0.5f;
            vision.enableGodVision = true;

            EngineLoop.Run(20);
            var tendril = vision._tendrills[0].transform;
            // After 20 frames the first tendril lies strictly between the holder and the boss, at
            // full scale, and the holder has risen above zero.
            Assert.InRange(tendril.position.z, 0.1f, 9.9f);
            Assert.Equal(Vector3.one, tendril.localScale);
            Assert.True(holder.transform.position.y > 0f);
        }

        [Fact]
        public void AGlowPlayedForwardOnEnableFadesItsMaterialFloatOverItsTimeThenSwitchesItselfOff()
        {
            // A one-second glow: its value is partway at 0.5 s, exactly 2 at 1.5 s, and the
            // component has then switched itself off.
            var glow = Glow(1f, g => g.disableOnFinish = true);

            EngineLoop.RunSeconds(0.5f);
            float halfway = glow.target.material.GetFloat("_Glow");
            Assert.InRange(halfway, 0.5f, 1.9f);

            EngineLoop.RunSeconds(1f);
            Assert.Equal(2f, glow.target.material.GetFloat("_Glow"));
            Assert.False(glow.enabled);
        }

        [Fact]
        public void AGlowOnUnscaledTimePlayedForwardOnEnableFadesItsMaterialFloatToo()
        {
            // ignoreTimeScale takes the unscaled-time path; a 0.5 s fade must still finish within
            // 1 s.
            var glow = Glow(0.5f, g => g.ignoreTimeScale = true);

            EngineLoop.RunSeconds(1f);
            Assert.Equal(2f, glow.target.material.GetFloat("_Glow"));
        }

        // A glow that fades its material's _Glow to 2 over the time given once enabled, set up further by the caller before it wakes.
        static FadeMaterialFloat Glow(float inTime, System.Action<FadeMaterialFloat> inSetup)
        {
            var go = new GameObject("Glow");
            // Inactive until the caller's setup has run, so enabling starts the fade with every
            // field already set.
            go.SetActive(false);
            var glow = go.AddComponent<FadeMaterialFloat>();
            glow.target = go.AddComponent<MeshRenderer>();
            // The shader is null; the test reads only the "_Glow" float on the material.
            glow.target.sharedMaterial = new Material((Shader)null);
            glow.playForwardOnEnable = true;
            glow.propName = "_Glow";
            glow.time = inTime;
            glow.timeMax = -1f;
            glow.endValue = 2f;
            inSetup(glow);
            go.SetActive(true);
            return glow;
        }
    }
}

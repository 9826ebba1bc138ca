using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using TalneRex.Streaming;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

namespace Game.Tests
{
    // Cutscenes take the player's control while they play and give it back when they end.
    public class CutsceneTests : EngineTest
    {
        static DynamicTimeline MakeCutscene(GameObject go)
        {
            var director = go.AddComponent<PlayableDirector>();
            director.playOnAwake = false;
            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            timeline.durationMode = TimelineAsset.DurationMode.FixedLength;
            timeline.fixedDuration = 2d;
            director.playableAsset = timeline;
            var cutscene = go.AddComponent<DynamicTimeline>();
            cutscene.m_TriggerLinks = new TriggerLink[0];
            cutscene.playableDirector = director;
            return cutscene;
        }

        [Fact]
        public void ACutsceneTaskHoldsThePlayerUntilItsTimelineEndsThenGivesControlBack()
        {
            var player = MakePlayer(new Vector3(30f, 0f, 0f));
            var go = new GameObject("Cutscene");
            go.SetActive(false);
            var director = MakeCutscene(go).playableDirector;
            go.AddComponent<BehaviourTreeOwner>().behaviour =
                new BehaviourTree(new ActionNode(new PlayCutscene { waitUntilFinish = true, waitUntilPercent = 0.9f })) { repeat = false };
            go.SetActive(true);

            EngineLoop.RunSeconds(1f);
            Assert.Equal(PlayState.Playing, director.state);
            Assert.False(player._inputEnabled);

            EngineLoop.RunSeconds(2f);
            Assert.True(player._inputEnabled);
            Assert.False(go.GetComponent<BehaviourTreeOwner>().isRunning);
        }

        // A cutscene of a second that plays when the player enters its box, beside the player's camera rig, HUD, weather and camera effects.
        static CutsceneController PlaceCutsceneController(Player player)
        {
            Make<InventoryManager>();
            Make<UI_HUD>().gameObject.AddComponent<TransparentGroup>().gameObject.AddComponent<CanvasGroup>();
            Make<WeatherManager>();
            var effects = Make<CameraEffectsManager>();
            effects.globalFog = effects.gameObject.AddComponent<UnityStandardAssets.ImageEffects.GlobalFog>();
            effects.cam = player.GetComponent<TPCamera.ThirdPersonCameraController>().MainCamera = Make<Camera>("MainCamera");
            return Place<CutsceneController>(Vector3.zero, c =>
            {
                c.playOnPlayerEnterTrigger = true;
                c.time = 1f;
                c.lookAt = c.transform;
                c.player = player;
                c.blackFade = c.gameObject.AddComponent<FullscreenFade>();
                c._cameraEffectsManager = effects;
            }, Box);
        }

        static Player MakeCutscenePlayer()
        {
            return MakePlayer(new Vector3(0f, 0f, 30f), go =>
            {
                go.AddComponent<Animator>();
                go.AddComponent<InteractionHandler>();
                go.AddComponent<TPCamera.ThirdPersonCameraController>();
                go.AddComponent<CinematicSideOffset>();
            });
        }

        [Fact]
        public void ACutsceneControllerTakesThePlayerWhenHeEntersAndGivesHimBackWhenItsTimeIsUp()
        {
            var player = MakeCutscenePlayer();
            var cutscene = PlaceCutsceneController(player);
            EngineLoop.Step();

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.5f);
            Assert.True(player.Animator.GetBool("InCutscene"));
            Assert.True(player._ignorePhysics);
            Assert.True(cutscene.tpcc._externalControl);

            EngineLoop.RunSeconds(1f);
            Assert.False(player.Animator.GetBool("InCutscene"));
            Assert.False(player._ignorePhysics);
            Assert.False(cutscene.tpcc._externalControl);
        }

        [Fact]
        public void ACutscenesFieldOfViewReachesTheCameraWhileItPlays()
        {
            var player = MakeCutscenePlayer();
            var camera = player.GetComponent<TPCamera.ThirdPersonCameraController>();
            camera.FOV = 50f;
            PlaceCutsceneController(player);
            EngineLoop.Step();

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.5f);
            float during = camera.MainCamera.fieldOfView;
            EngineLoop.RunSeconds(1f);

            Assert.InRange(during, 52f, 58f);
            Assert.Equal(50f, camera.MainCamera.fieldOfView);
        }

        [Fact]
        public void ACutsceneThatTeleportsThePlayerStaysOffWhileThePlayerRidesTheBird()
        {
            var gameMain = new GameObject("GameMain");
            gameMain.SetActive(false);
            GameMain.inst = gameMain.AddComponent<GameMain>();
            var player = MakePlayer(new Vector3(30f, 0f, 0f));
            player.BirdMode = true;
            var cutscene = MakeCutscene(new GameObject("Cutscene"));
            cutscene.onStartPlayerTeleportLocation = new GameObject("start").transform;
            cutscene.disableGameObjectOnStop = new GameObject("cutscene root");

            cutscene.PlayDyanmicTimeline();
            Assert.NotEqual(PlayState.Playing, cutscene.playableDirector.state);
            Assert.False(cutscene.disableGameObjectOnStop.activeSelf);
            Assert.Equal(new Vector3(30f, 0f, 0f), player.transform.position);
        }

        [Fact]
        public void TheBossTempleSwitchesOnItsCutsceneToggleWhileBossesAreLeftToKill()
        {
            var player = MakePlayer(new Vector3(30f, 0f, 0f));
            var toggle = new GameObject("TempleCutsceneToggle");
            toggle.SetActive(false);
            var temple = Place<BossTempleCutsceneController>(Vector3.zero, t =>
            {
                t.bosses = new[]
                {
                    new BossTempleCutsceneController.BossGodray { enabled = true, alive = new TalneRex.Data.LinkBool { _defaultValue = false } },
                    new BossTempleCutsceneController.BossGodray { enabled = true, alive = new TalneRex.Data.LinkBool { _defaultValue = true } },
                };
                t.bossCutsceneToggles = new[] { "TempleCutsceneToggle" };
                t.maxDeadBossCountForAdd = new[] { 1 };
            });
            // The temple turns itself off once it has counted the dead bosses: the signpost area's trigger calls it, as its comment says.
            var call = new UnityEngine.Events.UnityEvent();
            call.AddListener(temple.EnterTriggerAction);
            Place<EffectController>(Vector3.zero, e =>
            {
                e.spawnOnTriggerEnter = true;
                e.hitLayers = ~0;
                e.ignoreTransforms = new Transform[0];
                e.ignoreTags = new string[0];
                e.sequence = new System.Collections.Generic.List<EffectController.EffectValues>
                {
                    new EffectController.EffectValues { type = EffectController.EffectEventType.MethodCall, methodCall = call }
                };
            }, Box);
            EngineLoop.Step();
            Assert.False(toggle.activeSelf);

            player.transform.position = Vector3.zero;
            EngineLoop.Run(3);

            Assert.True(toggle.activeSelf);
            Assert.False(player._inputEnabled);
        }
    }
}

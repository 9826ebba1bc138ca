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
        /// <summary>
        /// A fixed two-second timeline that does not play on its own and has no trigger links, so
        /// timing depends only on its length.
        /// </summary>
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
            // Off until the tree is in place, so the tree starts when the object is switched on.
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
            // The effects manager and the player's camera controller share this one camera.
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
            // Starts 30 units out, outside the cutscene's box; the tests move him in to trigger
            // it.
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
            // A frame with the player outside first, so moving him in counts as an entry.
            EngineLoop.Step();

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.5f);
            Assert.True(player.Animator.GetBool("InCutscene"));
            Assert.True(player._ignorePhysics);
            Assert.True(cutscene.tpcc._externalControl);

            // With a one-second cutscene, 1.5s after entry it is over.
            EngineLoop.RunSeconds(1f);
            Assert.False(player.Animator.GetBool("InCutscene"));
            Assert.False(player._ignorePhysics);
            Assert.False(cutscene.tpcc._externalControl);
            Assert.True(UI_HUD.inst.gameObject.activeSelf);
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

            // Mid-cutscene the camera's view is somewhat wider than the base 50; afterwards it is
            // exactly 50 again.
            Assert.InRange(during, 52f, 58f);
            Assert.Equal(50f, camera.MainCamera.fieldOfView);
        }

        [Fact]
        public void ACutsceneThatTeleportsThePlayerStaysOffWhileThePlayerRidesTheBird()
        {
            var gameMain = new GameObject("GameMain");
            // Added while inactive, so GameMain's Awake does not run and it serves only as
            // GameMain.inst.
            gameMain.SetActive(false);
            GameMain.inst = gameMain.AddComponent<GameMain>();
            var player = MakePlayer(new Vector3(30f, 0f, 0f));
            player.BirdMode = true;
            var cutscene = MakeCutscene(new GameObject("Cutscene"));
            cutscene.onStartPlayerTeleportLocation = new GameObject("start").transform;
            cutscene.disableGameObjectOnStop = new GameObject("cutscene root");

            cutscene.PlayDyanmicTimeline();
            // While riding the bird the play is refused: the director does not start, the root is
            // switched off and the player is not moved.
            Assert.NotEqual(PlayState.Playing, cutscene.playableDirector.state);
            Assert.False(cutscene.disableGameObjectOnStop.activeSelf);
            Assert.Equal(new Vector3(30f, 0f, 0f), player.transform.position);
        }

        [Fact]
        public void ACutsceneTurnedOffWhilePlayingGivesThePlayerBackHisControl()
        {
            var gameMain = new GameObject("GameMain");
            gameMain.SetActive(false);
            GameMain.inst = gameMain.AddComponent<GameMain>();
            var player = MakePlayer(new Vector3(30f, 0f, 0f));
            var cutscene = MakeCutscene(new GameObject("Cutscene"));
            cutscene.disablePlayerMoveControl = true;

            cutscene.PlayDyanmicTimeline();
            Assert.False(player._inputEnabled);
            // Switching the object off mid-play must hand input back; nothing else ends the
            // cutscene here.
            cutscene.gameObject.SetActive(false);
            Assert.True(player._inputEnabled);
        }

        [Fact]
        public void TheBossTempleSwitchesOnItsCutsceneToggleWhileBossesAreLeftToKill()
        {
            var player = MakePlayer(new Vector3(30f, 0f, 0f));
            var toggle = new GameObject("TempleCutsceneToggle");
            // Off at first; the temple finds it by the name given below.
            toggle.SetActive(false);
            var temple = Place<BossTempleCutsceneController>(Vector3.zero, t =>
            {
                // One boss dead, one alive: a dead count of 1 is within the limit of 1, so the
                // toggle is added.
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
                // Every layer, so the player's collider always hits the trigger.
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
            // Three frames for the trigger to fire and the method call to run.
            EngineLoop.Run(3);

            Assert.True(toggle.activeSelf);
            Assert.False(player._inputEnabled);
        }

        // A cutscene in the world holds no player: played in a new game, it takes the player made from his data and the world's
        // camera effects (the first scene's), takes the camera and locks the player, and gives them back once its time is up, with nothing thrown.
        [Fact]
        public void AWorldCutsceneTakesTheNewGamesPlayerAndCameraAndGivesThemBack()
        {
            CutsceneController cutscene = null;
            Player player = NewGameInTheWorld(() =>
            {
                // Added to the prefab asset before the player is made from it, so the new player
                // carries them.
                foreach (var part in new[] { typeof(Animator), typeof(InteractionHandler), typeof(CinematicSideOffset) })
                    GameData.Instance.PrefabActor.prefab.AddComponent(part);
                Make<InventoryManager>();
                Make<UI_HUD>().gameObject.AddComponent<TransparentGroup>().gameObject.AddComponent<CanvasGroup>();
                // The weather manager that the cutscene hands the weather back to, its weather itself not run here.
                Make<WeatherManager>().enabled = false;
                cutscene = Place<CutsceneController>(new Vector3(0f, 0f, 30f), c =>
                {
                    c.playOnPlayerEnterTrigger = true;
                    c.time = 1f;
                    c.lookAt = c.transform;
                    c.blackFade = c.gameObject.AddComponent<FullscreenFade>();
                }, Box);
            });
            // Collects exceptions logged from here on, so the asserts cover the whole run.
            var exceptions = LoggedExceptions();

            player.transform.position = new Vector3(0f, 0f, 30f);
            EngineLoop.RunSeconds(0.5f);
            // Read mid-cutscene and asserted after the run, so a failure here cannot cut the run
            // short.
            bool taken = cutscene.tpcc._externalControl && player.Animator.GetBool("InCutscene") && player._ignorePhysics;
            EngineLoop.RunSeconds(1f);

            Assert.True(taken);
            Assert.Same(player.GetComponent<TPCamera.ThirdPersonCameraController>(), cutscene.tpcc);
            Assert.False(cutscene.tpcc._externalControl || player.Animator.GetBool("InCutscene") || player._ignorePhysics);
            Assert.Empty(exceptions);
        }

        // A new game started from the menu on a fresh start of the game's statics; the world's own objects come in with the world
        // scene, before the player is made from his prefab (what the prefab's asset holds can be added to it then).
        internal static Player NewGameInTheWorld(System.Action inWorldObjects)
        {
            // Runs when the world scene loads, before the player is made from his prefab.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == FirstScene.WorldScene) inWorldObjects(); };
            return NewGameFromMenu("Ada").InGameMode.MainPlayer;
        }
    }
}

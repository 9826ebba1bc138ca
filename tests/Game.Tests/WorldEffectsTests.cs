/*
 * Tests of player triggers in the world, the light rig and screen effects, each driven by moving
 * the player in and out of a box trigger at the origin and running the loop. Shared helpers build
 * an urn, the ghost trigger, the light rig and a weather manager that is left inactive so its time
 * of day stays where it is set. Several tests check both entering and leaving, since most of these
 * triggers must undo on exit what they did on entry.
 */
using System;
using NodeCanvas.Framework;
using TalneRex;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

namespace Game.Tests
{
    // Player triggers of the world (urns, feathers, wind, glowing markers), the light rig and screen effects, run through the loop.
    public class WorldEffectsTests : EngineTest
    {
        /// <summary>
        /// Far enough from the box triggers at the origin that a player here is outside all of
        /// them.
        /// </summary>
        static readonly Vector3 Outside = new Vector3(20f, 0f, 0f);

        /// <summary>
        /// The urn turns off one flame object and has no particle systems and no pooled effect. The
        /// array is empty rather than null.
        /// </summary>
        static TriggerUrnExtingish MakeUrn(GameObject flame) => Place<TriggerUrnExtingish>(Vector3.zero, u =>
        {
            u.gameObjectsToTurnOff = new[] { flame };
            u.particleSystemsToStop = new ParticleSystem[0];
            u.extingishEffect = PoolNames.PoolManagerObj.none;
            u.maxPlayerHeat = 100f;
            u.minTimeToHeat = 1f;
        }, Box);

        [Fact]
        public void UrnCountsTheTotalTimeOfShortVisitsBeforeGoingOut()
        {
            var player = MakePlayer(Outside);
            var flame = new GameObject("Flame");
            var urn = MakeUrn(flame);

            player.transform.position = Vector3.zero;
            // Two visits of 0.6 s add up to 1.2 s, over the 1 s minimum. After the first visit the
            // urn is still lit, so inside time must carry over between visits rather than start
            // again each time.
            EngineLoop.RunSeconds(0.6f);
            player.transform.position = Outside;
            EngineLoop.RunSeconds(0.2f);
            Assert.False(urn._extingished);
            Assert.True(flame.activeSelf);

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.6f);
            player.transform.position = Outside;
            EngineLoop.RunSeconds(0.2f);
            Assert.True(urn._extingished);
            Assert.False(flame.activeSelf);
        }

        [Fact]
        public void FeatherTriggerHandsItsFeatherToThePlayersFurAndMarksAPuzzleCheckpoint()
        {
            // The player's renderer uses the fur shader material that the fur collider writes to.
            var player = MakePlayer(Outside, go => go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Fur")));
            Make<PersistentUIManager>();
            var fur = player.gameObject.AddComponent<FurFeatherCollider>();
            fur.featherHeight = 2f;
            // The puzzle manager instance is set by hand so that the trigger can record a
            // checkpoint through it.
            TalneRex.Manager.PuzzleSystemManager._inst = Make<TalneRex.Manager.PuzzleSystemManager>();
            var feather = new GameObject("Feather").transform;
            feather.position = new Vector3(0f, 1f, 0f);
            var trigger = Place<FeatherTrigger>(Vector3.zero, t => t.featherMesh = feather, Box);
            trigger.PlayerGameObject = player.gameObject;
            // Two frames let the trigger and the fur collider start before the player moves in.
            EngineLoop.Run(2);

            player.transform.position = new Vector3(0.5f, 0f, 0f);
            EngineLoop.Run(3);

            Assert.Same(feather, fur._featherRoot);
            Vector4 sphere = fur._material.GetVector("_CollideSphere_B");
            // The asserted 3 equals the feather's height of 1 plus the fur's featherHeight of 2.
            Assert.Equal(3f, sphere.y, 3);
            var checkpoint = CheckpointSystem.GetMainCheckpointData(UnityEngine.SceneManagement.SceneManager.GetActiveScene());
            Assert.True(checkpoint.hasTransform);
            // The checkpoint keeps the player's position on entry, x = 0.5.
            Assert.Equal(0.5f, checkpoint.position.x, 3);

            player.transform.position = Outside;
            EngineLoop.Run(3);
            // Leaving the trigger takes the feather away from the fur again.
            Assert.Null(fur._featherRoot);
        }

        [Fact]
        public void FurOverrideShapesThePlayersFurWhileInsideAndGivesItBack()
        {
            var player = MakePlayer(Outside);
            Make<PersistentUIManager>();
            var fur = player.gameObject.AddComponent<FurFeatherCollider>();
            fur.furCenter = new Vector3(0f, 1f, 0f);
            fur.furHeight = 1.5f;
            fur.furRadius = 0.4f;
            // Inside, the override's height, radius and centre replace the fur's own values.
            var area = Place<TriggerFurFeatherColliderOverride>(Vector3.zero, t => { t.furCenter = new Vector3(0f, 0.3f, 0f); t.furHeight = 0.5f; t.furRadius = 1f; }, Box);

            player.transform.position = Vector3.zero;
            EngineLoop.Run(3);
            Assert.Equal(0.5f, fur.furHeight);
            // The climb height also takes the override's height of 0.5.
            Assert.Equal(0.5f, fur.furClimbHeigh);
            Assert.Equal(1f, fur.furRadius);

            player.transform.position = Outside;
            EngineLoop.Run(3);
            // On leaving, the fur gets back the values it had before entering: height 1.5, radius
            // 0.4 and centre (0, 1, 0).
            Assert.Equal(1.5f, fur.furHeight);
            Assert.Equal(0.4f, fur.furRadius);
            Assert.Equal(new Vector3(0f, 1f, 0f), fur.furCenter);
        }

        [Fact]
        public void WindOverrideTurnsTheGlobalWindTowardItsMarkerAndCalmsItOnLeaving()
        {
            var player = MakePlayer(Outside);
            var marker = new GameObject("WindTo").transform;
            marker.position = new Vector3(0f, 5f, 10f);
            // The marker is offset (0, 5, 10) from the trigger, so the wind has no x part and
            // mostly points along +z.
            Place<TriggerWindOverride>(Vector3.zero, t => t.windDirection = marker, Box);

            player.transform.position = Vector3.zero;
            EngineLoop.Run(3);
            Vector4 wind = Shader.GetGlobalVector("_WindDirection");
            Assert.Equal(0f, wind.x, 3);
            // The bound of 0.8 rather than 1 leaves room for the upward y part of the offset.
            Assert.True(wind.z > 0.8f);

            player.transform.position = Outside;
            EngineLoop.Run(3);
            // On leaving, the global wind is not put back to an earlier value but set to fixed
            // calm values.
            Assert.Equal(new Vector4(0f, 0f, 0f, 1f), Shader.GetGlobalVector("_WindDirection"));
            Assert.Equal(new Vector4(0f, -1f, 0f, 0f), Shader.GetGlobalVector("_WindExtremeDir"));
        }

        [Fact]
        public void ModifyActivatorSetsTheEnteringActorsBlackboardVariables()
        {
            var player = MakePlayer(Outside, go => go.AddComponent<Blackboard>());
            // Each parameter names a blackboard variable and its type picks which value field is
            // written: the bool one for InShrine, the float one for Calm.
            Place<TriggerModifyActivator>(Vector3.zero, t => t.parameters = new[]
            {
                new TriggerModifyActivator.Parameter { type = TriggerModifyActivator.Parameter.Type.Bool, bvName = "InShrine", bvBoolValue = true },
                new TriggerModifyActivator.Parameter { type = TriggerModifyActivator.Parameter.Type.Float, bvName = "Calm", bvFloatValue = 0.25f },
            }, Box);

            player.transform.position = Vector3.zero;
            EngineLoop.Run(3);

            Assert.True(player.Blackboard.GetVariableValue<bool>("InShrine"));
            Assert.Equal(0.25f, player.Blackboard.GetVariableValue<float>("Calm"));
        }

        [Fact]
        public void FadeTriggerLightsItsMarkerWhileThePlayerIsInsideAndDimsItAfter()
        {
            var player = MakePlayer(Outside);
            var marker = new GameObject("Marker").AddComponent<MeshRenderer>();
            marker.material = new Material(Shader.Find("Standard"));
            Place<TriggerFadeInAndOutMaterial>(Vector3.zero, t =>
            {
                // With autoTrigger the fade starts as soon as the player enters, going from
                // offColor to onColor over fadeTime.
                t.render = marker; t.fadeTime = 0.5f; t.autoTrigger = true;
                t.onColor = Color.white; t.offColor = Color.black;
            }, Box);
            EngineLoop.Run(2);
            // Before anyone enters the marker already shows the off colour.
            Assert.Equal(Color.black, marker.material.GetColor("_Color"));

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.25f);
            float half = marker.material.GetColor("_Color").r;
            // Halfway through the 0.5 s fade the red channel is between the two colours; by 0.75 s
            // it has reached white.
            Assert.InRange(half, 0.2f, 0.8f);
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(1f, marker.material.GetColor("_Color").r, 2);

            player.transform.position = Outside;
            EngineLoop.RunSeconds(0.8f);
            // 0.8 s after leaving it has faded back to black.
            Assert.Equal(0f, marker.material.GetColor("_Color").r, 2);
        }

        [Fact]
        public void TutorialFadeTriggerHidesTheMovingButtonPromptsAndBringsTheInfoBack()
        {
            var player = MakePlayer(Outside);
            var ui = Make<UIManager>();
            var info = Make<CanvasGroup>("MoveInfo");
            info.alpha = 1f;
            var button = Make<Animator>("MoveButton");
            var buttonGroup = button.gameObject.AddComponent<CanvasGroup>();
            buttonGroup.alpha = 1f;
            ui.tutorialUI.moveTutorialInfo = info;
            ui.tutorialUI.movingTutButtons = new Behaviour[] { button };
            var marker = new GameObject("Marker").AddComponent<MeshRenderer>();
            marker.material = new Material(Shader.Find("Standard"));
            // As a tutorial object, the trigger works on the UI manager's tutorial prompts.
            Place<TriggerFadeInAndOutMaterial>(Vector3.zero, t => { t.render = marker; t.tutorialObject = true; }, Box);

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.35f);
            Assert.False(button.gameObject.activeSelf);
            // At 0.35 s the button's GameObject is hidden, yet its Animator component stays
            // enabled.
            Assert.True(button.enabled);

            EngineLoop.RunSeconds(0.35f);
            Assert.True(info.gameObject.activeSelf);
            // By 0.7 s the move info is shown again at full alpha.
            Assert.Equal(1f, info.alpha, 2);
        }

        [Fact]
        public void RadialBlurFollowsItsCurveThenSettlesAndSwitchesOff()
        {
            var effects = Make<CameraEffectsManager>();
            effects.minBlur = effects.gameObject.AddComponent<PostProcessVolume>();
            effects.minBlur.weight = 0.7f;
            var blur = new GameObject("Blur");
            blur.SetActive(false);
            var radial = blur.AddComponent<RadialBlurBasedOnCurve>();
            radial.onReleaseRadialBlur = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
            blur.SetActive(true);
            // Enabling the blur sets the minimum-blur volume's weight from 0.7 to 0 at once, and
            // the total time is taken from the curve, whose last key is at 1 s.
            Assert.Equal(0f, effects.minBlur.weight);
            Assert.Equal(1f, radial._radialBlurTotalTime);

            EngineLoop.RunSeconds(0.4f);
            // The curve peaks at 1 at 0.5 s, so at 0.4 s the weight is well above 0.3.
            Assert.True(effects.minBlur.weight > 0.3f);
            Assert.True(radial.enabled);

            EngineLoop.RunSeconds(0.8f);
            Assert.Equal(0f, effects.minBlur.weight);
            // At 1.2 s the curve is over: the weight is back to 0 and the component has switched
            // itself off.
            Assert.False(radial.enabled);
        }

        /// <summary>
        /// The object is never activated, so the manager never updates and the time of day stays at
        /// the value set. It is also registered as the static instance that other components read.
        /// </summary>
        static WeatherManager MakeWeather(float inTimeOfDay)
        {
            var go = new GameObject("Weather");
            go.SetActive(false);
            var weather = go.AddComponent<WeatherManager>();
            weather.SetTimeOfDay(inTimeOfDay);
            WeatherManager.inst = weather;
            return weather;
        }

        /// <summary>
        /// The player in both ghost tests stands 3 m away, inside the 5 m too-close distance.
        /// </summary>
        TriggerShowGhosts MakeGhosts()
        {
            var root = new GameObject("Ghosts");
            var ghost = new GameObject("Ghost", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            ghost.transform.SetParent(root.transform);
            ghost.material = new Material(Shader.Find("Ghost"));
            return Place<TriggerShowGhosts>(Vector3.zero, t =>
            {
                t.rootGOToggle = root; t.ghostRenderers = new Renderer[] { ghost }; t.intensityProperty = "_Intensity";
                t.fadeDuration = 0.5f; t.maxEnabledTime = 10f; t.fadeOutTooCloseDistance = 5f; t.distanceFadeSpeed = 1f;
            }, Box);
        }

        [Fact]
        public void GhostsFadeInAtNightAroundTheMidnightHours()
        {
            MakePlayer(new Vector3(3f, 0f, 0f));
            MakeWeather(23.5f);
            var ghosts = MakeGhosts();

            EngineLoop.RunSeconds(1f);
            // At 23.5 hours the ghosts fade in to an intensity of 0.65 within a second and their
            // root is switched on, even though the player is close.
            Assert.Equal(0.65f, ghosts.ghostRenderers[0].material.GetFloat("_Intensity"), 2);
            Assert.True(ghosts.rootGOToggle.activeSelf);
        }

        [Fact]
        public void GhostsStayHiddenByDayWhenThePlayerIsClose()
        {
            MakePlayer(new Vector3(3f, 0f, 0f));
            MakeWeather(14f);
            var ghosts = MakeGhosts();

            EngineLoop.RunSeconds(1f);
            // At 14 hours the too-close check applies: the ghosts are faded out by distance and
            // show no intensity.
            Assert.True(ghosts._distanceFadedOut);
            Assert.Equal(0f, ghosts.ghostRenderers[0].material.GetFloat("_Intensity"), 3);
        }

        static DynamicLightRig MakeRig(WeatherManager weather, Player player)
        {
            var go = new GameObject("LightRig");
            go.SetActive(false);
            var rig = go.AddComponent<DynamicLightRig>();
            rig.keyLight = new GameObject("Key").AddComponent<Light>();
            // The key light's time curve peaks at 2 at noon and is 0 at midnight. The weather
            // multiplier goes from 1 in clear weather to 0.5 at full intensity.
            rig.keyLightByTimeOfDay = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(12f, 2f), new Keyframe(24f, 0f));
            rig.keyLightWeatherMultipler = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0.5f));
            rig.caveTimeOfDay = 6f;
            rig.caveWeather = 0f;
            rig._weatherManager = weather;
            rig.player = player;
            go.SetActive(true);
            return rig;
        }

        [Fact]
        public void LightRigFollowsTheTimeOfDayAndWeatherOutsideAndTheCaveValuesInside()
        {
            var player = MakePlayer(Outside);
            var weatherObject = new GameObject("Weather");
            // The weather object stays inactive, so its noon time and full intensity don't change
            // during the test.
            weatherObject.SetActive(false);
            var weather = weatherObject.AddComponent<WeatherManager>();
            weather.SetTimeOfDay(12f);
            weather.WeatherIntensity = 1f;
            var rig = MakeRig(weather, player);

            EngineLoop.Run(2);
            // Outside at noon in full weather: 2 × 0.5 = 1.
            Assert.Equal(2f * 0.5f, rig.keyLight.intensity, 3);
            Assert.True(rig.keyLight.enabled);

            // Adding the volume trigger to the weather object switches the rig to its cave values.
            // Since caveWeather is 0 the multiplier is 1, so the intensity is the time curve at
            // the cave time alone.
            weatherObject.AddComponent<WeatherVolumeTrigger>();
            rig.caveTimeOfDay = 3f;
            EngineLoop.Run(2);
            Assert.Equal(rig.keyLightByTimeOfDay.Evaluate(3f), rig.keyLight.intensity, 3);
            Assert.True(rig.keyLight.intensity < 0.9f);
        }

        [Fact]
        public void WaterTriggerPutsThePlayerInTheWaterWithTheSwimPromptAndBuoysUpAFloaterUnderTheSurface()
        {
            // A full new game is started so that the player and the UI manager with its action
            // prompts exist.
            Player player = NewGameFromMenu("Ann").InGameMode.MainPlayer;
            player.transform.position = Outside;
            ActionPromptHUD prompts = UIManager.Instance.ActionPromptHUD;
            Make<WaterManager>().surfaceHeight = 0.5f;
            var crate = new GameObject("Crate");
            crate.transform.position = new Vector3(0f, -1f, 0f);
            crate.AddComponent<BoxCollider>();
            // Without gravity, any upward velocity of the crate, 1.5 m below the 0.5 m surface,
            // comes from the water's buoyancy.
            crate.AddComponent<Rigidbody>().useGravity = false;
            var floater = crate.AddComponent<Floater>();
            floater.density = 1000f;
            floater.waterDrag = 0.2f;
            Place<WaterTrigger>(Vector3.zero, w =>
            {
                w.playerInWaterSlopeLimit = 45f;
                w.waterRipple = PoolNames.PoolManagerObj.none;
                // The trigger's lists are set up front, the floater already in them, so it is
                // pushed without ever entering.
                w._characters = new System.Collections.Generic.List<Character>();
                w._floaters = new System.Collections.Generic.List<Floater> { floater };
            }, Box);

            EngineLoop.RunSeconds(0.2f);
            Assert.True(floater.rb.velocity.y > 0f);
            Assert.False(player.InWater);

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.2f);
            Assert.True(player.InWater);
            // Entering puts the player in the water and shows the swim prompt; leaving clears
            // both.
            Assert.True(prompts.Swim.Active);

            player.transform.position = Outside;
            EngineLoop.RunSeconds(0.2f);
            Assert.False(player.InWater);
            Assert.False(prompts.Swim.Active);
        }

        [Fact]
        public void CaveWallMapLosesItsSheenOnceItsLinkIsSet()
        {
            var map = new GameObject("CaveWallMap");
            map.SetActive(false);
            var wall = map.AddComponent<CaveWallMap>();
            wall.compassDecal = map.AddComponent<MeshRenderer>();
            wall.compassDecal.material = new Material(Shader.Find("Decal"));
            wall.linkDataMap = new TalneRex.Data.LinkBool();
            // The link starts false, so after the first step the map is still enabled.
            map.SetActive(true);
            EngineLoop.Step();
            Assert.True(wall.enabled);

            wall.linkDataMap.Value = true;
            // Setting the link to true disables the map at once, without a further step, and sets
            // the decal colour to opaque white.
            Assert.False(wall.enabled);
            Assert.Equal(new Color(1f, 1f, 1f, 1f), wall.compassDecal.material.GetColor("Color_BDD760C2"));
        }

        // A receiver that goes away (as an item picked up) between the fire job's start and its end: nothing is thrown and the
        // receiver beside the fire still gets its warmth each frame.
        [Fact]
        public void AReceiverGoneBetweenTheFireJobsStartAndEndLeavesTheOthersTheirWarmth()
        {
            Player player = NewGameFromMenu("Camp").InGameMode.MainPlayer;
            // Logged exceptions are collected from here on, so errors during set-up also count.
            var exceptions = LoggedExceptions();
            Make<GameController>();
            var vfx = Make<AssignableMeshEffect>("FireVfx");
            Make<AssignableMeshEffect>("SmokeVfx", vfx.gameObject);
            PathologicalGames.PoolManager.Pools.Create(TalneRex.Objects.FireSystemReceiver.FireEffectsPool).CreatePrefabPool(new PathologicalGames.PrefabPool(vfx.transform));
            // Each receiver is placed 50 m from the player along z, offset along x: the fire at 0,
            // a log 2 m away and a stick 30 m away.
            TalneRex.Objects.FireSystemReceiver Receiver(float x) => Place<TalneRex.Objects.FireSystemReceiver>(player.transform.position + new Vector3(x, 0f, 50f), r =>
            {
                r.fireEffectAttach = r.gameObject.AddComponent<AssignableMesh>();
                r.gameObject.AddComponent<AttachPoint>();
            });
            var fire = Receiver(0f);
            var stick = Receiver(30f);
            var log = Receiver(2f);
            int warmed = 0;
            // Each call of the log's warm-bounds event is counted.
            log.InWarmBoundsUpdate += deltaTime => warmed++;
            EngineLoop.Run(2);
            fire.SetOnFire();
            EngineLoop.Run(3);
            Assert.True(warmed > 0);

            stick.gameObject.SetActive(false);
            warmed = 0;
            EngineLoop.Run(2);
            Assert.Empty(exceptions);
            // With the stick switched off after the fire job started, nothing is logged and the
            // log is still warmed exactly once in each of the two frames.
            Assert.Equal(2, warmed);
        }
    }
}

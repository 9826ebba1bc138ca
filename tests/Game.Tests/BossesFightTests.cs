/*
 * Checks boss and large-creature behaviour in a live scene, from walking, sounds and footsteps to
 * death effects, defeat and the fight's opening. Most objects come from the local Spawn helper,
 * which adds the component to an inactive object, lets a setup callback fill its fields and only
 * then activates it, so any code run on waking sees the configured values. Sound registers a
 * MasterAudio group before returning a sound aimed at it, so later checks of whether that group is
 * playing have something to find. Each test advances time through EngineLoop and then asserts on
 * fields, animator parameters or playing groups.
 */
using DarkTonic.MasterAudio;
using FIMSpace;
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using PoolNames;
using TalneRex.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BossesFightTests : EngineTest
    {
        // An inactive object gets its components set up, then wakes like a scene object.
        static T Spawn<T>(string name, Vector3 position, System.Action<T> setup = null, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            // The parent is set before the position, and with worldPositionStays false, so the
            // position written next is the world position the object ends up at.
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.position = position;
            var c = go.AddComponent<T>();
            setup?.Invoke(c);
            // Activation comes last so that any code run on waking sees the fields the setup
            // callback wrote.
            go.SetActive(true);
            return c;
        }

        /// <summary>
        /// Registers the group by the enum's name before building the sound, so playing it and
        /// asking MasterAudio about that name refer to the same group.
        /// </summary>
        static MasterAudioSound Sound(MasterAudioGroupNames group)
        {
            MasterAudio.AddSoundGroup(group.ToString(), 5f);
            return new MasterAudioSound { group = group, playSound = true };
        }

        /// <summary>
        /// The target at (3,0,3) lies 45 degrees off the walker's forward axis, equal to
        /// maxTrunDegree, and the first call expects Turn to be 1. Move is expected between 1
        /// (speed 2 times scaleSpeedOnTurn 0.5) and the full speed 2. Once the walker faces the
        /// target, Turn is expected at 0 and Move at 2. At (2.8,0,2.8) the walker is about 0.28
        /// from the target, inside the 0.5 reach and dead-zone distance, so Execute returns
        /// Success.
        /// </summary>
        [Fact]
        public void RootMovementTurnsAndWalksTheAnimatorToItsTargetThenSucceeds()
        {
            var walker = Make<Animator>("Walker");
            walker.gameObject.AddComponent<FAnimatorMotionProceduralController>().reachDistance = 0.5f;
            var target = new GameObject("Target").transform;
            target.position = new Vector3(3f, 0f, 3f);
            var move = new RootMovement
            {
                animatorStringMove = "Move", animatorStringTurn = "Turn", deadZoneDegree = 5f, deadZoneDistance = 0.5f,
                forceGoalInDeadZone = false, speed = 2f, scaleSpeedOnTurn = 0.5f, rootForwardOffset = 0f, maxTrunDegree = 45f,
                limitMaxTurn = 1f, moveDampTime = 0f, turnDampTime = 0f, targetPosition = Vector3.zero,
                target = new BBParameter<Player>(), targetTransform = target, destinationFacing = new BBParameter<Vector3>(),
            };

            Assert.Equal(Status.Running, move.Execute(walker, null));
            // Damp times of zero make the animator values land at once, so a single Execute can be
            // checked exactly.
            Assert.Equal(1f, walker.GetFloat("Turn"), 3);
            float turningMove = walker.GetFloat("Move");
            Assert.True(turningMove > 1f && turningMove < 2f);

            // Turning the walker by hand straight at the target isolates the walking branch from
            // the turning branch.
            walker.transform.rotation = Quaternion.LookRotation(new Vector3(1f, 0f, 1f));
            EngineLoop.Step();
            Assert.Equal(Status.Running, move.Execute(walker, null));
            Assert.Equal(0f, walker.GetFloat("Turn"), 2);
            Assert.Equal(2f, walker.GetFloat("Move"), 2);

            walker.transform.position = new Vector3(2.8f, 0f, 2.8f);
            EngineLoop.Step();
            Assert.Equal(Status.Success, move.Execute(walker, null));
        }

        /// <summary>
        /// The index counts the thresholds the speed has passed. At 0.5 only the 0.3 threshold is
        /// passed, so index 1 and the low group plays. At 0.9 both are passed, so index 2, the high
        /// group plays and the low group stops. Dropping to 0.6 brings the index back to 1.
        /// </summary>
        [Fact]
        public void AnAirDragonsSpeedSoundsStepUpAndDownThroughTheirThresholds()
        {
            var low = new MasterAudioSoundWithThreshold { threshold = 0.3f, group = MasterAudioGroupNames.BirdSpeedLow, playSound = true };
            var high = new MasterAudioSoundWithThreshold { threshold = 0.7f, group = MasterAudioGroupNames.BirdSpeedHigh, playSound = true };
            // Each group is registered under its written name and under its lower-case form.
            foreach (var name in new[] { "BirdSpeedLow", "BirdSpeedHigh" })
            {
                MasterAudio.AddSoundGroup(name, 5f);
                MasterAudio.AddSoundGroup(name.ToLower(), 5f);
            }
            var dragon = Spawn<AirDragon>("AirDragon", Vector3.zero);
            var sounds = new[] { low, high };
            int index = 0;
            // index and playing are passed by ref, so each call continues from the state the
            // previous call left behind.
            PlaySoundResult playing = null;

            dragon.ThresholdBasedSounds(0.5f, sounds, ref index, ref playing);
            Assert.Equal(1, index);
            Assert.True(MasterAudio.GroupIsPlaying("BirdSpeedLow"));

            dragon.ThresholdBasedSounds(0.9f, sounds, ref index, ref playing);
            Assert.Equal(2, index);
            Assert.True(MasterAudio.GroupIsPlaying("BirdSpeedHigh"));
            Assert.False(MasterAudio.GroupIsPlaying("BirdSpeedLow"));

            dragon.ThresholdBasedSounds(0.6f, sounds, ref index, ref playing);
            Assert.Equal(1, index);
        }

        /// <summary>
        /// The death effect's only sequence entry is a method call into a UnityEvent whose listener
        /// sets played, so played turning true shows that Dead ran the controller registered under
        /// the name "Dead".
        /// </summary>
        [Fact]
        public void ABoarBossThatDiesPlaysItsDeathEffect()
        {
            bool played = false;
            var call = new UnityEngine.Events.UnityEvent();
            call.AddListener(() => played = true);
            var deathFx = Make<EffectController>("BoarDeathFx");
            deathFx.sequence = new System.Collections.Generic.List<EffectController.EffectValues>
            {
                new EffectController.EffectValues { type = EffectController.EffectEventType.MethodCall, methodCall = call }
            };
            var boar = Spawn<BoarBoss>("Boar", Vector3.zero, b => b.effectControllers = new[] { new Character.EffectControllerByName { name = "Dead", effectController = deathFx } });
            // One step after spawning lets the boar finish waking before Dead is called.
            EngineLoop.Step();

            boar.Dead();
            EngineLoop.Step();
            Assert.True(played);
        }

        /// <summary>
        /// The boss reads the shared prefs flag each time it plays, so one spawned boss is expected
        /// to pick the snow sound while the flag is true and the rock sound once it is set false.
        /// </summary>
        [Fact]
        public void TheCastleBossKneelsWithTheSoundOfSnowOnceTheSnowPostIsActive()
        {
            var snowPost = TalneRex.Manager.DataManager.Init().PrefsData.GetBool(WorldProgressionTags.Quenef_SnowPostActive);
            snowPost.Value = true;
            var boss = Spawn<CastleBoss>("CastleBoss", Vector3.zero, b =>
            {
                b.kneelSnowSound = Sound(MasterAudioGroupNames.BossKneelFallSnow);
                b.kneelRockSound = Sound(MasterAudioGroupNames.BossKneelFallRock);
            });

            boss.PlayKneelAnimEventSound();
            Assert.True(MasterAudio.GroupIsPlaying("BossKneelFallSnow"));
            Assert.False(MasterAudio.GroupIsPlaying("BossKneelFallRock"));

            snowPost.Value = false;
            boss.PlayKneelAnimEventSound();
            Assert.True(MasterAudio.GroupIsPlaying("BossKneelFallRock"));
        }

        /// <summary>
        /// Holds the private field named alive that the parasite's LinkBool reaches through its
        /// _fieldName, with the value starting true.
        /// </summary>
        class ParasiteRecord
        {
            PairBool alive = new PairBool { value = true };
            public PairBool Alive => alive;
        }

        /// <summary>
        /// Setting the linked flag to false is expected, with no step in between, to clear the
        /// parasite's persistent flag, mark its host as exploded and leave the host's x scale at
        /// 0.85.
        /// </summary>
        [Fact]
        public void AParasiteDiesWhenItsSavedAliveFlagTurnsOffAndBreaksItsDestructibleHost()
        {
            var record = new ParasiteRecord();
            // A VibrationManager is placed in the scene before the parasite and host are spawned.
            Make<TalneRex.Manager.VibrationManager>("Vibration");
            var host = Spawn<DestructibleParasite>("Host", Vector3.zero);
            var parasite = Spawn<Parasite>("Parasite", Vector3.zero, p =>
            {
                p.gameObject.AddComponent<Animator>();
                p.linkDataAlive = new LinkBool { _fieldName = "alive", _object = record };
                p.linkDataAlive.Init(false);
            }, host.transform);
            parasite.SetPlayerOn(null);
            Assert.True(parasite.persistent);

            record.Alive.Value = false;

            Assert.False(parasite.persistent);
            Assert.True(host._exploded);
            Assert.Equal(0.85f, host.transform.localScale.x, 3);
        }

        /// <summary>
        /// The long move is expected to switch the continuous player on for its group. The short
        /// move is expected to switch it off and play the walk group.
        /// </summary>
        [Fact]
        public void TheTutorialBossKeepsItsMovementGroupPlayingOnlyThroughLongMoves()
        {
            var boss = Spawn<TutorialBoss>("TutorialBoss", Vector3.zero, b =>
            {
                b.movementLong = Sound(MasterAudioGroupNames.TutorialBossMovement);
                b.movementShort = Sound(MasterAudioGroupNames.TutorialBossWalk);
                b.playSoundGroupContinuous = b.gameObject.AddComponent<PlaySoundGroupContinuous>();
                // The continuous player is pointed at the same group name that movementLong was
                // registered under.
                b.playSoundGroupContinuous.group = "TutorialBossMovement";
            });

            boss.PlayMovementLongSound();
            Assert.True(boss.playSoundGroupContinuous.PlayContinuously);
            boss.PlayMovementShortSound();
            Assert.False(boss.playSoundGroupContinuous.PlayContinuously);
            Assert.True(MasterAudio.GroupIsPlaying("TutorialBossWalk"));
        }

        // A stomp state turns the boss's named foot off until its enable time; once back on, the foot that comes down plays its step.
        [Fact]
        public void ABossFootTurnedBackOnByItsStompStatePlaysItsStepWhenItComesDown()
        {
            var stomp = ScriptableObject.CreateInstance<ToggleFootstepBehavior>();
            stomp.footstepName = "FootL";
            // With the Stomp state one second long, an enable time of 0.5 puts the foot's return
            // halfway in, so the foot is expected off at 0.3 seconds and on again by 0.7.
            stomp.enableNormalizedTime = 0.5f;
            HeightBasedBossFootstep foot = null;
            var boss = Spawn<Boss>("Boss", Vector3.zero, b =>
            {
                var animator = b.gameObject.AddComponent<Animator>();
                // A Speed float parameter is added to the controller because the foot reads its
                // movement from that parameter through moveParameter.
                animator.runtimeAnimatorController = new RuntimeAnimatorController().AddLayer("Base Layer")
                    .AddState(0, "Idle", 1f, true).AddState(0, "Stomp", 1f, false, null, stomp).AddParameter("Speed", AnimatorControllerParameterType.Float);
                foot = Spawn<HeightBasedBossFootstep>("FootL", Vector3.zero, f =>
                {
                    // The foot's heightThreshold spans -0.5 to 0.5; a local y of -1 later puts the
                    // foot below that range.
                    f.heightThreshold = new Vector2(-0.5f, 0.5f);
                    f.FootstepsActive = true;
                    f.animator = animator;
                    f.moveParameter = "Speed";
                    f.footsteps = new[] { new HeightBasedBossFootstep.BossFootstepContainer
                    {
                        type = HeightBasedBossFootstep.FootstepMaterialType.StoneWalk, maxSpeed = 10f,
                        fx = new PoolManagerObj { transform = new GameObject("StompDust").transform },
                        sounds = new[] { Sound(MasterAudioGroupNames.FootstepsHuge) },
                    } };
                }, b.transform);
                b.footsteps = new[] { foot };
            });
            // A step after spawning lets the boss and its animator finish waking before the state
            // is played.
            EngineLoop.Step();

            boss.Animator.Play("Stomp");
            EngineLoop.RunSeconds(0.3f);
            Assert.False(foot.gameObject.activeSelf);
            EngineLoop.RunSeconds(0.4f);
            Assert.True(foot.gameObject.activeSelf);

            // After the foot is lowered to a local y of -1, a single step is expected to play its
            // FootstepsHuge sound.
            foot.transform.localPosition = new Vector3(0f, -1f, 0f);
            EngineLoop.Step();
            Assert.True(MasterAudio.GroupIsPlaying("FootstepsHuge"));
        }

        // A monster's player trigger that registers combat has the master AI count the monster in combat while the player is in it.
        [Fact]
        public void AMonstersCombatTriggerRegistersItWithTheMasterAIWhileThePlayerIsInside()
        {
            TalneRex.Manager.DataManager.Init();
            var player = MakePlayer(new Vector3(30f, 0f, 0f));
            var ai = Make<MasterAI>();
            // The wolf is given a Blackboard before it wakes.
            var wolf = Spawn<Character>("Wolf", Vector3.zero, w => w.gameObject.AddComponent<Blackboard>());
            // The trigger is made a child of the wolf after it is placed, with registerCombat on.
            Place<TriggerPlayer>(Vector3.zero, t => { t.transform.SetParent(wolf.transform); t.registerCombat = true; }, Box);

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.2f);
            Assert.Contains(wolf, ai.CombatMonsters);

            player.transform.position = new Vector3(30f, 0f, 0f);
            EngineLoop.RunSeconds(0.2f);
            Assert.DoesNotContain(wolf, ai.CombatMonsters);
        }

        /// <summary>
        /// The wolf's 500 max health out of fullSkirmishVolumeTotalMaxHealth 2000 is 0.25, so the
        /// loop volume is expected at 0.3 + 0.7 × 0.25 = 0.475. Adding the yeti makes 1000 / 2000 =
        /// 0.5 and a volume of 0.65. Removing one monster keeps the loop; removing the last is
        /// expected to end the loop and start the outro.
        /// </summary>
        [Fact]
        public void MasterAIPlaysTheSkirmishLoopLouderForStrongerMonstersAndEndsItWhenTheLastLeaves()
        {
            TalneRex.Manager.DataManager.Init();
            // A kinematic player is spawned first; the master AI is made after it.
            Spawn<Player>("Player", Vector3.zero, p => p.gameObject.AddComponent<Rigidbody>().isKinematic = true);
            var ai = Make<MasterAI>();
            ai.fullSkirmishVolumeTotalMaxHealth = 2000f;
            var wolf = Spawn<Character>("Wolf", new Vector3(5f, 0f, 0f));
            wolf.Data.MaxHealth = 500f;
            wolf.Data.Health = 500f;
            var yeti = Spawn<Character>("Yeti", new Vector3(8f, 0f, 0f));
            yeti.Data.MaxHealth = 500f;
            yeti.Data.Health = 500f;
            EngineLoop.Step();

            ai.RegisterCombatMonster(wolf);
            var loop = PoolBoss.AttachBehaviourToComponent<AudioSource>(MasterAudioSound.WAMP_SkirmishLoop);
            Assert.NotNull(loop);
            Assert.Equal(0.3f + 0.7f * 0.25f, loop.volume, 3);
            ai.RegisterCombatMonster(yeti);
            // AdjustSkirmishVolume is called by hand after the second registration before the new
            // volume is checked.
            ai.AdjustSkirmishVolume();
            Assert.Equal(0.3f + 0.7f * 0.5f, loop.volume, 3);

            ai.UnregisterCombatMonster(wolf);
            // The loop is looked up again after a step each time, since it is expected to be gone
            // only once the last monster has left.
            EngineLoop.Step();
            Assert.NotNull(PoolBoss.AttachBehaviourToComponent<AudioSource>(MasterAudioSound.WAMP_SkirmishLoop));
            ai.UnregisterCombatMonster(yeti);
            EngineLoop.Step();
            Assert.Null(PoolBoss.AttachBehaviourToComponent<AudioSource>(MasterAudioSound.WAMP_SkirmishLoop));
            Assert.NotNull(PoolBoss.AttachBehaviourToComponent<AudioSource>(MasterAudioSound.WAMP_Skirmish_Outro));
        }

        /// <summary>
        /// With the body turned 90 degrees about x and the player on the trigger, the wolf is
        /// expected to walk its spline at the trigger's speed of 3. Set upright again, it is
        /// expected to stop and hang as a pendulum. A collision percentage of 1.5 is expected to
        /// make it sit, with both the follower and the trigger disabled.
        /// </summary>
        [Fact]
        public void TheEndBossWolfWalksItsSplineWhileThePlayerIsNearHangsAsAPendulumAndSitsWhenFullyIn()
        {
            var player = MakePlayer(new Vector3(0f, 0f, 30f));
            var wolf = new GameObject("Wolf");
            var animator = wolf.AddComponent<Animator>();
            var follower = wolf.AddComponent<SplineFollower>();
            var body = Make<DeformCollision>("WolfBody", wolf);
            var trigger = Place<TriggerWolfSplineEndBoss>(Vector3.zero, t =>
            {
                t.splineFollower = follower;
                t.splineFollowerSpeed = 3f;
                t.wolfAnimator = animator;
                t.wolfDeformCollision = body;
                // The trigger's own transform serves as the up direction that the pendulum check
                // compares the body against.
                t.pendulumUpDirection = t.transform;
                t.downwardDotPendulum = 0.9f;
                t.walkAnimatorBool = "Walk";
                t.pendulumAnimatorBool = "Pendulum";
                t.idleAnimatorBool = "Idle";
                t.sitIdleAnimatorBool = "SitIdle";
                t.attackAnimatorBool = "Attack";
            }, Box);
            body.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(3f, follower.speed);
            Assert.True(animator.GetBool("Walk"));

            body.transform.rotation = Quaternion.identity;
            EngineLoop.Step();
            Assert.Equal(0f, follower.speed);
            Assert.True(animator.GetBool("Pendulum"));

            body.curPercentCollision = 1.5f;
            EngineLoop.Step();
            Assert.True(animator.GetBool("SitIdle"));
            Assert.False(follower.enabled);
            Assert.False(trigger.enabled);
        }

        // A deforming body sets its root bone back after every late update of the frame, one beside it switched off or not.
        [Fact]
        public void ADeformingBodyResetsItsRootBoneAfterTheFramesLateUpdatesWhenAnotherIsSwitchedOff()
        {
            var skin = Make<SkinnedMeshRenderer>("Wolf Body");
            skin.gameObject.AddComponent<DeformCollision>();
            var tail = Make<SkinnedMeshRenderer>("Wolf Tail").gameObject.AddComponent<DeformCollision>();
            skin.rootBone = new GameObject("Hips").transform;
            skin.rootBone.SetParent(skin.transform, false);
            var follow = skin.rootBone.gameObject.AddComponent<FollowPosition>();
            follow.target = new GameObject("Target").transform;
            follow.target.position = new Vector3(0f, 3f, 0f);
            follow.followY = true;

            tail.gameObject.SetActive(false);
            EngineLoop.Step();

            Assert.Equal(Vector3.zero, skin.rootBone.localPosition);
        }

        /// <summary>
        /// With the player kept outside for 1.5 seconds nothing starts. Once inside, half a second
        /// later input is expected locked, the level-unlock trigger off and BossInit still false,
        /// because bossInitDelay is 1 second. Another 0.6 seconds passes the delay: BossInit is
        /// expected set and the trigger disabled. After another 1.1 seconds input is expected
        /// unlocked again.
        /// </summary>
        [Fact]
        public void TheBossInitialTriggerStartsTheFightWithItsBossOnceThePlayerIsInAndTheDelayHasPassed()
        {
            var boss = Spawn<Boss>("Boss", new Vector3(0f, 0f, 30f), b => b.gameObject.AddComponent<Animator>());
            boss.gameObject.AddComponent<TalneRex.AI.BossFightSingleton>();
            Make<BlockMain>();
            var trigger = Place<BossInitialTrigger>(Vector3.zero, t =>
            {
                t.gameObject.AddComponent<Animator>();
                t.initAnimTrigger = "BossIntro";
                t.bossInitDelay = 1f;
            }, Box);
            // The player is put on layer 11 as it is created.
            var player = MakePlayer(new Vector3(0f, 0f, 10f), go => go.layer = 11);
            EngineLoop.RunSeconds(1.5f);
            Assert.False(boss.Animator.GetBool("BossInit"));

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(0.5f);
            var lockOn = WorldGlobal.FindGlobalStatic<LockOnController>();
            Assert.True(lockOn._inputLocked);
            Assert.False(WorldEnableTrigger.Inst.unlockLevelTrigger);
            Assert.False(boss.Animator.GetBool("BossInit"));

            EngineLoop.RunSeconds(0.6f);
            Assert.True(boss.Animator.GetBool("BossInit"));
            Assert.False(trigger.enabled);
            EngineLoop.RunSeconds(1.1f);
            Assert.False(lockOn._inputLocked);
        }

        [Fact]
        public void TheElkBossBeatenDownLeavesItsDeathEffectWinsTheFightAndTheWitchSpeaksInTurn()
        {
            var story = Make<TalneRex.Manager.StoryManager>("Story");
            story.lineText = new GameObject("Line").AddComponent<UnityEngine.UI.Text>();
            var onKill = new GameObject("OnKill");
            // The action object starts inactive, so its activeSelf afterwards shows whether the
            // defeat turned it on.
            onKill.SetActive(false);
            story.actionObjects = new[] { onKill };
            var elk = Spawn<ElkBoss>("Elk", Vector3.zero, b =>
            {
                b.deadFX = new PoolManagerObj { transform = new GameObject("ElkRemains").transform };
                b.deadMarker = new GameObject("Marker").transform;
                b.deadMarker.position = new Vector3(0f, 1f, 4f);
            });
            var fight = Make<TalneRex.AI.BossFightSingleton>("Fight", elk.gameObject);
            elk.Data.MaxHealth = elk.Data.Health = 100f;
            EngineLoop.Step();

            elk.AffectHealth(-60f, Vector3.zero, Vector3.zero);
            elk.AffectHealth(-60f, Vector3.zero, Vector3.zero);
            Assert.True(elk.IsDead);
            elk.Dead();
            EngineLoop.Step();

            Assert.True(elk == null);
            Assert.True(fight._defeated);
            Assert.True(onKill.activeSelf);
            // The remains are found by the name "ElkRemains001", the name the spawned copy of the
            // remains carries.
            Assert.Equal(new Vector3(0f, 1f, 4f), GameObject.Find("ElkRemains001").transform.position);
            Assert.Equal("Let's see how you handle this.", story.lineText.text);
            EngineLoop.RunSeconds(1.1f);
            Assert.StartsWith("I wonder", story.lineText.text);
        }

        /// <summary>
        /// With nobody riding, the first step is expected to set the speed index to 1, play the
        /// speed group, turn on the weather chase and set damageGiven to 1000000. A
        /// speedChangeSpeed of 1000 then lets one more step bring the spline speed to 0 and the
        /// index back to 0.
        /// </summary>
        [Fact]
        public void ThePhoenixWithNobodyOnStepsItsFlightSoundByItsSplineSpeedAndLetsTheWeatherChase()
        {
            MasterAudio.AddSoundGroup("BirdSpeedSounds", 5f);
            var weather = Make<WeatherManager>();
            var phoenix = Spawn<Phoenix>("Phoenix", Vector3.zero, p =>
            {
                p.gameObject.AddComponent<SplineFollower>();
                p.birdAltitudeSounds = new[] { new MasterAudioSoundWithThreshold() };
                // The second speed sound's threshold of 100 is not reached in this test, so only
                // the first one comes into play.
                p.birdSpeedSounds = new[] { new MasterAudioSoundWithThreshold(), new MasterAudioSoundWithThreshold { threshold = 100f, pitch = 1.2f } };
                p.birdWindSounds = new[] { new MasterAudioSoundWithThreshold() };
            });

            EngineLoop.Step();
            Assert.Equal(1, phoenix._speedIndex);
            Assert.True(MasterAudio.GroupIsPlaying("BirdSpeedSounds"));
            Assert.True(weather.WeatherChase);
            Assert.Equal(1000000f, phoenix.Data.damageGiven);

            phoenix.speedChangeSpeed = 1000f;
            EngineLoop.Step();
            Assert.Equal(0f, phoenix._splineFollower.speed);
            Assert.Equal(0, phoenix._speedIndex);
        }
    }
}

/*
 * Builds each scene in code, steps EngineLoop by frames or seconds, and then asserts on
 * MasterAudio group state, voice positions, the MusicManager's current clip and playlist name, or
 * the camera root's transform. The helpers make a tagged kinematic player, a trigger box, a wind
 * sound source, footstep entries, a foot trigger and ground slabs. Each test combines them and
 * then moves transforms between steps, so the physics triggers report enters and exits while the
 * engine runs.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Music triggers, distance-triggered sounds and footsteps reached through the player.
    public class AudioPlayerTests : EngineTest
    {
        static MusicManager MakeMusicManager() => AudioTests.MakeMusicManager();

        /// <summary>
        /// The capsule and kinematic rigidbody give trigger volumes a body to report, and health is
        /// set full, with both max and value at 100.
        /// </summary>
        static Player MakePlayer(Vector3 inPosition)
        {
            var go = new GameObject("Player");
            go.tag = "Player";
            go.transform.position = inPosition;
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<Rigidbody>().isKinematic = true;
            var player = go.AddComponent<Player>();
            player.stats.current.health.max = 100f;
            player.stats.current.health.value = 100f;
            return player;
        }

        /// <summary>
        /// The 4 by 4 by 4 box is centred on the given position, so at the origin it spans -2 to 2
        /// on each axis: a player at z -10 is outside it and one at the origin is inside.
        /// </summary>
        static MusicTrigger MakeMusicTrigger(Vector3 inPosition)
        {
            var go = new GameObject("MusicTrigger");
            go.transform.position = inPosition;
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(4f, 4f, 4f);
            return go.AddComponent<MusicTrigger>();
        }

        [Fact]
        public void EnteringAMusicTriggerSwitchesTheMusicClip()
        {
            var music = MakeMusicManager();
            var player = MakePlayer(new Vector3(0f, 0f, -10f));
            var trigger = MakeMusicTrigger(Vector3.zero);
            trigger.playOnEnter = true;
            trigger.playClipEnter = MusicManager.MusicClip.YetiIntroLoop;
            trigger.playOnExit = true;
            trigger.playClipExit = MusicManager.MusicClip.NornsLoop;
            // NornsLoop is both the starting clip and the exit clip, so leaving the box is
            // expected to bring the playlist back to it; two frames let the first switch settle
            // before the name is checked.
            music.PlayClip(MusicManager.MusicClip.NornsLoop);
            EngineLoop.Run(2);
            Assert.Equal("NornsLoop", music.PlaylistControllerMusic.PlaylistName);

            // Entering the box gets three frames for the trigger enter to be reported and the clip
            // change to reach the playlist controller.
            player.transform.position = Vector3.zero;
            EngineLoop.Run(3);
            Assert.Equal(MusicManager.MusicClip.YetiIntroLoop, music.CurrentClip);
            Assert.Equal("YetiIntroLoop", music.PlaylistControllerMusic.PlaylistName);
            Assert.True(music.ClipIsPlaying(MusicManager.MusicClip.YetiIntroLoop));

            // Back at z -10, eight units past the box's near face at z -2, so the exit clip is
            // expected.
            player.transform.position = new Vector3(0f, 0f, -10f);
            EngineLoop.Run(3);
            Assert.Equal(MusicManager.MusicClip.NornsLoop, music.CurrentClip);
            Assert.Equal("NornsLoop", music.PlaylistControllerMusic.PlaylistName);
        }

        [Fact]
        public void ATriggerOnlyPlaysWhenItsCheckClipIsPlaying()
        {
            var music = MakeMusicManager();
            var player = MakePlayer(new Vector3(0f, 0f, -10f));
            var trigger = MakeMusicTrigger(Vector3.zero);
            trigger.playOnEnter = true;
            trigger.playClipEnter = MusicManager.MusicClip.YetiIntroLoop;
            // No clip has been played, so NornsLoop is not playing and entering the box is
            // expected to leave CurrentClip at None.
            trigger.checkClipEnter = MusicManager.MusicClip.NornsLoop;
            EngineLoop.Step();

            player.transform.position = Vector3.zero;
            EngineLoop.Run(3);
            Assert.Equal(MusicManager.MusicClip.None, music.CurrentClip);
        }

        [Fact]
        public void ADistanceTriggeredSoundPlaysOnlyWithinItsDistanceOfThePlayer()
        {
            var player = MakePlayer(new Vector3(0f, 0f, 20f));
            var sound = WindSound(player);

            // The player at z 20 is farther than overrideDistance 10 from the source at the
            // origin, so nothing plays and there is no acting variation.
            sound.PlaySound();
            Assert.False(MasterAudio.GroupIsPlaying("Wind"));
            Assert.Null(sound._soundPlaying?.ActingVariation);

            sound._acted = false;
            // With _acted cleared and the player at distance 5, within 10, the group plays, and
            // the test expects the voice at the player's position (0, 0, 5) rather than at the
            // source's origin.
            player.transform.position = new Vector3(0f, 0f, 5f);
            sound.PlaySound();
            Assert.True(MasterAudio.GroupIsPlaying("Wind"));
            Assert.Equal(new Vector3(0f, 0f, 5f), sound._soundPlaying.ActingVariation.transform.position);
        }

        [Fact]
        public void ADistanceTriggeredSoundPlaysWhenItIsEnabledNearThePlayer()
        {
            var source = WindSound(MakePlayer(new Vector3(0f, 0f, 5f))).gameObject;

            // Here the test never calls PlaySound: toggling the source off and on with the player
            // 5 away is expected to start the wind group by itself.
            source.SetActive(false);
            source.SetActive(true);
            Assert.True(MasterAudio.GroupIsPlaying("Wind"));
        }

        // A wind sound heard within 10 of the player, with its audio source on a child.
        static DistanceTriggerBasedSound WindSound(Player inPlayer)
        {
            MasterAudio.AddSoundGroup("Wind", 3f);
            inPlayer.gameObject.AddComponent<PlayerController>();
            var source = new GameObject("WindSource");
            new GameObject("Voice").AddComponent<AudioSource>().transform.SetParent(source.transform, false);
            var sound = source.AddComponent<DistanceTriggerBasedSound>();
            sound.sound = new PoolNames.MasterAudioSound { group = PoolNames.MasterAudioGroupNames.Wind, playSound = true };
            sound.volume = 1f;
            sound.pitch = 1f;
            sound.overrideDistance = 10f;
            // One step runs the new components' first frame before the caller moves anything.
            EngineLoop.Step();
            return sound;
        }

        /// <summary>
        /// The snowDepth, speed and health ranges are the same in every entry built here, so within
        /// these tests only the surface type and the group name tell entries apart.
        /// </summary>
        static PlayerFootstep.PlayerFootstepContainer Step(GroundSurfaceType inType, string inGroup)
        {
            return new PlayerFootstep.PlayerFootstepContainer
            {
                type = inType,
                surfaceSensitive = true,
                sounds = new[] { new PoolNames.MasterAudioSound(inGroup, null) },
                snowDepth = new Vector2(0f, 10f),
                speed = new Vector2(0f, 1f),
                health = new Vector2(0f, 1f),
            };
        }

        // The step trigger, above the player's collider until moved into it.
        static PlayerFootstep MakeFoot(Player inPlayer, out GameObject outFoot)
        {
            new GameObject("PersistentUI").AddComponent<PersistentUIManager>();
            outFoot = new GameObject("Foot");
            outFoot.transform.SetParent(inPlayer.transform, false);
            outFoot.transform.localPosition = new Vector3(0f, 5f, 0f);
            var footCollider = outFoot.AddComponent<SphereCollider>();
            footCollider.isTrigger = true;
            footCollider.radius = 0.1f;
            outFoot.AddComponent<Rigidbody>().isKinematic = true;
            return outFoot.AddComponent<PlayerFootstep>();
        }

        static GameObject MakeGround(GroundSurfaceType inType, Vector3 inPosition)
        {
            var ground = new GameObject("Ground" + inType);
            ground.transform.position = inPosition;
            // A slab centred at y -0.5 with height 1 has its top face at y 0; centred at x 20, it
            // spans x 15 to 25 and so lies clear of the one at the origin.
            ground.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
            ground.AddComponent<GroundSurfaceDesignator>().info.surfaceType = inType;
            return ground;
        }

        [Fact]
        public void ThePlayerEnteringAFootstepPlaysTheSoundGroupOfTheSurfaceUnderIt()
        {
            MasterAudio.AddSoundGroup("FootstepStoneWalk", 0.5f);
            MasterAudio.AddSoundGroup("FootstepSnowWalk", 0.5f);
            Make<MapManager>();
            MakeGround(GroundSurfaceType.Rock, new Vector3(0f, -0.5f, 0f));
            MakeGround(GroundSurfaceType.Snow, new Vector3(20f, -0.5f, 0f));
            var player = MakePlayer(Vector3.zero);

            var footstep = MakeFoot(player, out var foot);
            footstep.reTriggerTime = 0.2f;
            footstep.footsteps = new[] { Step(GroundSurfaceType.None, "None"), Step(GroundSurfaceType.Rock, "FootstepStoneWalk"), Step(GroundSurfaceType.Snow, "FootstepSnowWalk") };
            // At local y -0.6 the 0.1-radius foot sits inside the rock slab, which spans y -1 to
            // 0, and the test expects no footstep from that first step.
            foot.transform.localPosition = new Vector3(0f, -0.6f, 0f);
            EngineLoop.Step();
            Assert.False(MasterAudio.GroupIsPlaying("FootstepStoneWalk"));

            // At y 0.5 the foot is clear of the slab's top face; entering here is expected to play
            // the group for the rock surface below, not the snow one.
            foot.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            EngineLoop.Step();
            Assert.True(MasterAudio.GroupIsPlaying("FootstepStoneWalk"));
            Assert.False(MasterAudio.GroupIsPlaying("FootstepSnowWalk"));

            // Waiting a second passes the 0.2 retrigger time, and by then the stone group is
            // expected to have stopped. The foot is lifted before the player moves over the snow
            // slab so that it enters afresh.
            EngineLoop.RunSeconds(1f);
            foot.transform.localPosition = new Vector3(0f, 5f, 0f);
            player.transform.position = new Vector3(20f, 0f, 0f);
            EngineLoop.Step();
            foot.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            EngineLoop.Step();
            Assert.True(MasterAudio.GroupIsPlaying("FootstepSnowWalk"));
            Assert.False(MasterAudio.GroupIsPlaying("FootstepStoneWalk"));
        }

        [Fact]
        public void AFootstepDoesNotRetriggerWithinItsRetriggerTimeNorBeforeItsNextStepTime()
        {
            var group = MasterAudio.AddSoundGroup("FootstepStoneWalk", 2f, 3);
            Make<MapManager>();
            MakeGround(GroundSurfaceType.Rock, new Vector3(0f, -0.5f, 0f));
            var player = MakePlayer(Vector3.zero);
            var footstep = MakeFoot(player, out var foot);
            footstep.reTriggerTime = 0.5f;
            footstep.footsteps = new[] { Step(GroundSurfaceType.None, "None"), Step(GroundSurfaceType.Rock, "FootstepStoneWalk") };
            EngineLoop.Step();

            // Two enter and exit cycles take four frames, well inside reTriggerTime 0.5, so only
            // the first enter is expected to give a voice.
            for (int i = 0; i < 2; i++)
            {
                foot.transform.localPosition = new Vector3(0f, 0.5f, 0f);
                EngineLoop.Step();
                foot.transform.localPosition = new Vector3(0f, 5f, 0f);
                EngineLoop.Step();
            }
            Assert.Equal(1, group.ActiveVoices);

            // Half a second later the retrigger window has passed, but _nextStepTime is pushed ten
            // seconds ahead, so entering again must still give no second voice.
            EngineLoop.RunSeconds(0.5f);
            footstep._nextStepTime = Time.time + 10f;
            foot.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            EngineLoop.Run(2);
            Assert.Equal(1, group.ActiveVoices);

            // With _nextStepTime at 0 and the foot lifted and lowered again, a second voice is
            // expected while the first is still counted as active.
            footstep._nextStepTime = 0f;
            foot.transform.localPosition = new Vector3(0f, 5f, 0f);
            EngineLoop.Run(2);
            foot.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            EngineLoop.Run(2);
            Assert.Equal(2, group.ActiveVoices);
        }

        [Fact]
        public void InTheEscapeSituationAFootstepPlaysTheSituationsSounds()
        {
            var escape = MasterAudio.AddSoundGroup("FootstepEscape", 0.5f);
            var player = MakePlayer(Vector3.zero);
            var footstep = MakeFoot(player, out var foot);
            // This scene has no ground and no MapManager, so the expected sound can come only from
            // the dynamic situation's list.
            footstep._dynamicSituation.currentSituation = PoolNames.DynamicSituation.Escape;
            footstep._dynamicSituation.sounds = new[] { new PoolNames.MasterAudioSound("FootstepEscape", null) };
            EngineLoop.Step();

            foot.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            EngineLoop.Step();

            Assert.True(MasterAudio.GroupIsPlaying("FootstepEscape"));
        }

        [Fact]
        public void TheCameraRootFollowsItsTargetSmoothlyOnTheAxesItFollows()
        {
            var camera = Make<TPCamera.ThirdPersonCamera>("MainCamera");
            var target = new GameObject("Target");
            target.AddComponent<Rigidbody>().isKinematic = true;
            var root = Make<TalneRex.Camera.CameraRootFollower>("CameraRoot");
            root._mainCamera = camera;
            root.actorLink = root.gameObject.AddComponent<ActorLink>();
            // Only X and Z are followed, so the target's move to (4, 3, 0) should pull the root's
            // x toward 4 while its y stays at 0.
            root.followPositionX = root.followPositionZ = true;
            root.highAttachVelocityThreshold = 1000f;
            root.simulationBasedFollows = new TalneRex.Camera.CameraRootFollower.SimulationBasedFollow[0];
            root.AssignTarget(target.transform);

            target.transform.position = new Vector3(4f, 3f, 0f);
            EngineLoop.Step();
            // After one frame x must lie strictly between its start and the target, showing a
            // smooth approach rather than a snap.
            Assert.InRange(root.transform.position.x, 0.01f, 3.9f);
            EngineLoop.RunSeconds(2f);
            Assert.Equal(4f, root.transform.position.x, 1);
            Assert.Equal(0f, root.transform.position.y, 3);

            // With cinematicFollower set, the root is expected to take up the target's y of 3 as
            // well.
            root.actorLink.cinematicFollower = true;
            EngineLoop.RunSeconds(2f);
            Assert.Equal(3f, root.transform.position.y, 1);
        }

        // A target turning a little past north is followed the short way round, not spun the long way.
        [Fact]
        public void TheCameraRootTurnsWithItsTargetTheShortWayRound()
        {
            var camera = Make<TPCamera.ThirdPersonCamera>("MainCamera");
            var target = new GameObject("Target");
            target.AddComponent<Rigidbody>().isKinematic = true;
            target.transform.rotation = Quaternion.Euler(0f, 10f, 0f);
            var root = Make<TalneRex.Camera.CameraRootFollower>("CameraRoot");
            root.transform.rotation = target.transform.rotation;
            root._mainCamera = camera;
            root.actorLink = root.gameObject.AddComponent<ActorLink>();
            root.followRotationY = true;
            root.highAttachVelocityThreshold = float.MaxValue;
            root.simulationBasedFollows = new TalneRex.Camera.CameraRootFollower.SimulationBasedFollow[0];
            root.AssignTarget(target.transform);

            // From 10 degrees to 350 degrees the short way is 20 degrees back through 0. On every
            // frame, DeltaAngle keeps the yaw between -10.5 and 10.5, which rules out a turn up
            // through 180.
            target.transform.rotation = Quaternion.Euler(0f, 350f, 0f);
            for (int frame = 0; frame < 30; frame++)
            {
                EngineLoop.Step();
                Assert.InRange(Mathf.DeltaAngle(0f, root.transform.eulerAngles.y), -10.5f, 10.5f);
            }
            EngineLoop.RunSeconds(2f);
            Assert.Equal(350f, root.transform.eulerAngles.y, 0);
        }

        [Fact]
        public void AnAnimationStatePlaysItsSoundGroupAtItsTimeAndStopsItOnExit()
        {
            MasterAudio.AddSoundGroup("ClimbKickRock", 5f);
            var behaviour = ScriptableObject.CreateInstance<PlaySoundGroupBehavior>();
            behaviour.sounds = new[]
            {
                new PlaySoundGroupBehavior.Sounds { sound = new PoolNames.MasterAudioSound("ClimbKickRock", null), normalizedTime = 0.5f, stopSoundOnStateExit = true },
            };
            var controller = new RuntimeAnimatorController().AddLayer("Base Layer").AddState(0, "Idle", 1f, true).AddState(0, "Kick", 1f, false, null, behaviour);
            var climber = new GameObject("Climber");
            climber.transform.position = new Vector3(3f, 0f, 0f);
            var animator = climber.AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            EngineLoop.Step();

            animator.Play("Kick");
            // The sound is set at normalized time 0.5, and the test expects it to be silent 0.3 s
            // into Kick but playing by 0.6 s.
            EngineLoop.RunSeconds(0.3f);
            Assert.False(MasterAudio.GroupIsPlaying("ClimbKickRock"));
            EngineLoop.RunSeconds(0.3f);
            Assert.True(MasterAudio.GroupIsPlaying("ClimbKickRock"));
            // The played result is read from the behaviour the animator holds, and its voice is
            // expected at the climber's position (3, 0, 0).
            var played = animator.GetBehaviours<PlaySoundGroupBehavior>()[0].sounds[0]._result;
            Assert.Equal(climber.transform.position, played.ActingVariation.transform.position);

            // stopSoundOnStateExit is set, so leaving Kick for Idle is expected to silence the
            // group within one frame.
            animator.Play("Idle");
            EngineLoop.Step();
            Assert.False(MasterAudio.GroupIsPlaying("ClimbKickRock"));
        }

        [Fact]
        public void AnAnimationStatePlaysMusicOnlyAfterTheClipItRequires()
        {
            var music = MakeMusicManager();
            var behaviour = ScriptableObject.CreateInstance<PlayMusicBehavior>();
            behaviour.playTime = 0.5f;
            behaviour.requireMusicClip = MusicManager.MusicClip.NornsLoop;
            behaviour.musicClip = MusicManager.MusicClip.YetiIntroLoop;
            var controller = new RuntimeAnimatorController().AddLayer("Base Layer").AddState(0, "Idle", 1f, true).AddState(0, "Roar", 1f, false, null, behaviour);
            var animator = new GameObject("Yeti").AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            EngineLoop.Step();

            animator.Play("Roar");
            // NornsLoop is not playing, so even after the 0.5 play time has passed Roar must not
            // start YetiIntroLoop.
            EngineLoop.RunSeconds(0.7f);
            Assert.Equal(MusicManager.MusicClip.None, music.CurrentClip);

            music.PlayClip(MusicManager.MusicClip.NornsLoop);
            // One frame in Idle lets Roar be entered afresh. With NornsLoop now playing, the clip
            // should be unchanged at 0.3 s and switched by 0.6 s, bracketing playTime 0.5.
            animator.Play("Idle");
            EngineLoop.Step();
            animator.Play("Roar");
            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(MusicManager.MusicClip.NornsLoop, music.CurrentClip);
            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(MusicManager.MusicClip.YetiIntroLoop, music.CurrentClip);
            Assert.Equal("YetiIntroLoop", music.PlaylistControllerMusic.PlaylistName);
        }
    }
}

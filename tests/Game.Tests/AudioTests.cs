/*
 * These tests drive game components through EngineLoop, either one frame at a time with Step or
 * over a span with RunSeconds. MasterAudio groups and playlists are registered first, so that
 * MusicManager, the footstep, the audio events and the NodeCanvas tasks find them by name.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Music through MusicManager and sounds through the MasterAudio stand-in.
    public class AudioTests : EngineTest
    {
        /// <summary>
        /// Both playlists must exist before Init runs. Its enumerator is drained at once with
        /// MoveNext instead of being run as a coroutine, so whatever it yields does not wait for
        /// frames.
        /// </summary>
        internal static MusicManager MakeMusicManager()
        {
            MasterAudio.AddPlaylist("YetiIntroLoop", "Yeti Intro");
            MasterAudio.AddPlaylist("NornsLoop", "Norns");
            var music = Make<MusicManager>();
            var init = music.Init();
            while (init.MoveNext()) { }
            return music;
        }

        [Fact]
        public void PlayingAClipSwitchesTheMusicPlaylistAndTellsListeners()
        {
            var music = MakeMusicManager();
            MusicManager.MusicClip told = MusicManager.MusicClip.None;
            music.OnClipChange += c => told = c;
            music.PlayMusic(MusicManager.MusicClip.NornsLoop);
            Assert.Equal("NornsLoop", music.PlaylistControllerMusic.PlaylistName);
            music.PlayClip(MusicManager.MusicClip.YetiIntroLoop);
            EngineLoop.Step();
            Assert.Equal(MusicManager.MusicClip.YetiIntroLoop, told);
            Assert.Equal("YetiIntroLoop", music.PlaylistControllerMusic.PlaylistName);
            Assert.True(music.ClipIsPlaying(MusicManager.MusicClip.YetiIntroLoop));
            Assert.False(music.ClipIsPlaying(MusicManager.MusicClip.NornsLoop));
            // The PlayMusic call and the PlayClip call both count towards PlayClipCount.
            Assert.Equal(2, music.PlayClipCount);
        }

        [Fact]
        public void StoppingAClipFadesTheMusicOutOverItsCrossFadeTime()
        {
            var music = MakeMusicManager();
            music.PlayClip(MusicManager.MusicClip.YetiIntroLoop);
            // After 2.5 seconds the controller has reached full volume, checked to three decimal
            // places.
            EngineLoop.RunSeconds(2.5f);
            var controller = music.PlaylistControllerMusic;
            Assert.Equal(1f, controller.Volume, 3);

            // NornsLoop is not the current clip, so stopping it leaves the controller playing.
            music.StopMusic(MusicManager.MusicClip.NornsLoop);
            Assert.True(controller.IsPlaying);

            music.SetCurrentCrossFadeTime(MusicManager.MusicClip.YetiIntroLoop, 1f);
            music.StopMusic(MusicManager.MusicClip.YetiIntroLoop);
            Assert.Equal(MusicManager.MusicClip.None, music.CurrentClip);
            // With a 1-second cross-fade, the volume is about halfway after 0.5 seconds, so 0.3 to
            // 0.7 is accepted. After another 0.6 seconds (1.1 in all) the fade is over and
            // playback has stopped.
            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(controller.Volume, 0.3f, 0.7f);
            Assert.True(controller.IsPlaying);
            EngineLoop.RunSeconds(0.6f);
            Assert.False(controller.IsPlaying);

            music.PlayClip(MusicManager.MusicClip.NornsLoop);
            // A cross-fade time of 0 stops the music at once, with no step needed.
            music.SetCurrentCrossFadeTime(MusicManager.MusicClip.NornsLoop, 0f);
            music.StopMusic(MusicManager.MusicClip.NornsLoop);
            Assert.False(controller.IsPlaying);
        }

        [Fact]
        public void ABossFootstepFiresOnceEachTimeTheFootDropsBelowItsHeight()
        {
            var foot = Make<HeightBasedBossFootstep>("BossFoot");
            foot.heightThreshold = new Vector2(-0.5f, 0.5f);
            foot.FootstepsActive = true;
            int steps = 0;
            foot.onFootstep += f => steps++;

            // Against the lower height of -0.5, the steps come at -0.6 and at -0.7. The foot stays
            // below at -0.8 and at -0.9 without rising in between, so those frames add none; it
            // rises through 0.2 and 0.6 before -0.7.
            float[] heights = { -0.2f, -0.6f, -0.8f, 0.2f, 0.6f, -0.7f, -0.9f };
            foreach (float y in heights)
            {
                foot.transform.position = new Vector3(0f, y, 0f);
                EngineLoop.Step();
            }
            Assert.Equal(2, steps);

            // With footsteps inactive, a full rise to 1 and a drop to -1 add no step.
            foot.FootstepsActive = false;
            foot.transform.position = new Vector3(0f, 1f, 0f);
            EngineLoop.Step();
            foot.transform.position = new Vector3(0f, -1f, 0f);
            EngineLoop.Step();
            Assert.Equal(2, steps);
        }

        // A continuous sound group's audio event calls back once the voice it played reaches the event's percent.
        [Fact]
        public void AnAudioEventCallsBackAtItsPercentOfThePlayingSound()
        {
            var events = Make<AudioEventManager>();
            events.StartCoroutine(events.Init());
            // The group's clip lasts 1 second, so the event at 0.5 has not fired by 0.3 seconds
            // and has fired by 0.7.
            MasterAudio.AddSoundGroup("EmoteYetiBiteHappy", 1f);
            var group = Make<PlaySoundGroupContinuous>();
            group.group = "";
            EngineLoop.Step();
            bool called = false;

            group.PlaySound("EmoteYetiBiteHappy");
            group.SetAudioEvent(0.5f, () => called = true);
            EngineLoop.RunSeconds(0.3f);
            Assert.False(called);
            EngineLoop.RunSeconds(0.4f);
            Assert.True(called);
        }

        [Fact]
        public void PlaylistTasksSwitchThePlaylistAndWaitForTheirFade()
        {
            // The first scene's music playlist controller.
            new GameObject(MusicManager.MusicPlaylistName).AddComponent<PlaylistController>();
            var music = MakeMusicManager();
            var controller = music.PlaylistControllerMusic;
            var start = new NodeCanvas.Tasks.MasterAudioIntegration.StartPlaylistByName
            {
                playlistController = new NodeCanvas.Framework.BBParameter<PlaylistController>(controller),
                playlistName = new NodeCanvas.Framework.BBParameter<string>("NornsLoop"),
            };
            // Starting a playlist by name completes within the one Execute call.
            Assert.Equal(NodeCanvas.Framework.Status.Success, start.Execute(controller, null));
            Assert.Equal("NornsLoop", controller.PlaylistName);
            Assert.True(controller.IsPlaying);

            var fade = new NodeCanvas.Tasks.MasterAudioIntegration.FadePlaylist
            {
                allPlaylists = true,
                volume = new NodeCanvas.Framework.BBParameter<float>(0.2f),
                fadeTime = new NodeCanvas.Framework.BBParameter<float>(1f),
            };
            // FadePlaylist reports Running on every Execute while the fade lasts. After 30 steps
            // of its 1-second fade, the volume lies between 0.5 and 0.7 on its way to 0.2.
            Assert.Equal(NodeCanvas.Framework.Status.Running, fade.Execute(controller, null));
            for (int i = 0; i < 30; i++)
            {
                EngineLoop.Step();
                Assert.Equal(NodeCanvas.Framework.Status.Running, fade.Execute(controller, null));
            }
            Assert.InRange(controller.Volume, 0.5f, 0.7f);
            // Up to 40 more steps are allowed for the task to leave Running. It must end in
            // Success at a volume of 0.2.
            for (int i = 0; i < 40 && fade.status == NodeCanvas.Framework.Status.Running; i++)
            {
                EngineLoop.Step();
                fade.Execute(controller, null);
            }
            Assert.Equal(NodeCanvas.Framework.Status.Success, fade.status);
            Assert.Equal(0.2f, controller.Volume, 3);
        }

        [Fact]
        public void APausePlaylistTaskPausesAllPlaylistsEachTimeItRuns()
        {
            var music = MakeMusicManager();
            music.PlayMusic(MusicManager.MusicClip.NornsLoop);
            var controller = music.PlaylistControllerMusic;
            var pause = new NodeCanvas.Tasks.MasterAudioIntegration.PausePlaylist { allPlaylists = true };
            var unpause = new NodeCanvas.Tasks.MasterAudioIntegration.UnpausePlaylist { allPlaylists = true };
            // Each Execute acts again, not only the first one, so the second pause after the
            // unpause leaves the controller Paused.
            pause.Execute(controller, null);
            unpause.Execute(controller, null);
            Assert.True(controller.IsPlaying);
            pause.Execute(controller, null);
            Assert.Equal(PlaylistController.PlaylistStates.Paused, controller.PlaylistState);
        }

        [Fact]
        public void APlaySoundTaskWithAFixedPitchPlaysAtThatPitch()
        {
            // AddSoundGroup makes one voice by default, so GetComponentInChildren finds the
            // variation that played.
            var horn = MasterAudio.AddSoundGroup("Horn", 1f);
            var agent = new GameObject("Agent").transform;
            var play = new NodeCanvas.Tasks.MasterAudioIntegration.PlaySound
            {
                soundGroup = new NodeCanvas.Framework.BBParameter<string>("Horn"),
                variationName = new NodeCanvas.Framework.BBParameter<string>(null),
                volume = new NodeCanvas.Framework.BBParameter<float>(1f),
                delay = new NodeCanvas.Framework.BBParameter<float>(0f),
                useLocation = new NodeCanvas.Framework.BBParameter<bool>(false),
                attachSound = new NodeCanvas.Framework.BBParameter<bool>(false),
                useFixedPitch = new NodeCanvas.Framework.BBParameter<bool>(true),
                fixedPitch = new NodeCanvas.Framework.BBParameter<float>(1.5f),
            };
            // With useFixedPitch true, the fixed pitch of 1.5 is passed on through PlaySoundParams
            // and set on the variation's AudioSource.
            Assert.Equal(NodeCanvas.Framework.Status.Success, play.Execute(agent, null));
            Assert.Equal(1.5f, horn.GetComponentInChildren<SoundGroupVariation>().VarAudio.pitch);
        }
    }
}

// Stand-in for MasterAudio (DarkTonic.MasterAudio): playlists, PlaylistController and the game's MasterPlaylistController calls.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MusicSetting
    {
        public string songName;
        public float length; // seconds; 0 plays until changed
    }

    public partial class MasterAudio
    {
        public class Playlist
        {
            public string playlistName;
            public bool loopPlaylist = true;
            public List<MusicSetting> MusicSettings = new List<MusicSetting>();
        }

        internal static readonly List<Playlist> musicPlaylists = new List<Playlist>();

        // Stand-in only: the scene's setup of playlists.
        public static Playlist AddPlaylist(string name, params string[] songs)
        {
            var p = new Playlist { playlistName = name };
            foreach (var s in songs) p.MusicSettings.Add(new MusicSetting { songName = s });
            return AddPlaylist(p);
        }
        public static Playlist AddPlaylist(Playlist playlist)
        {
            musicPlaylists.RemoveAll(p => p.playlistName == playlist.playlistName);
            musicPlaylists.Add(playlist);
            return playlist;
        }
        internal static Playlist FindPlaylist(string name) => musicPlaylists.Find(p => p.playlistName == name);
    }

    public class PlaylistController : MonoBehaviour
    {
        public enum PlaylistStates { Stopped, Playing, Paused }

        public static readonly List<PlaylistController> Instances = new List<PlaylistController>();

        public MasterAudio.Playlist CurrentPlaylist { get; private set; }
        public MusicSetting CurrentPlaylistClip { get; private set; }
        public PlaylistStates PlaylistState { get; private set; }
        public bool IsMuted { get; private set; }
        public float Volume { get => volume; set { volume = value; Apply(); } }
        float volume = 1, songTime;
        int songIndex;
        AudioSource audio;

        public string ControllerName => name;
        public string PlaylistName => CurrentPlaylist?.playlistName;
        public bool IsPlaying => PlaylistState == PlaylistStates.Playing;
        public AudioSource ActiveAudioSource => audio != null ? audio : (audio = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>());

        void Awake() { if (!Instances.Contains(this)) Instances.Add(this); }
        void OnDestroy() => Instances.Remove(this);

        internal static PlaylistController Default
        {
            get
            {
                Instances.RemoveAll(c => c == null);
                return Instances.Count > 0 ? Instances[0] : new GameObject(MasterAudio.DefaultPlaylistControllerType).AddComponent<PlaylistController>();
            }
        }

        // By controller name, or (as the game passes it) by the name of the playlist a controller plays.
        public static PlaylistController InstanceByName(string name, bool errorIfNotFound = true)
        {
            Instances.RemoveAll(c => c == null);
            var c = Instances.Find(x => x.name == name) ?? Instances.Find(x => x.PlaylistName == name);
            if (c == null && errorIfNotFound) Debug.LogError("Could not find Playlist Controller '" + name + "'.");
            return c;
        }

        public void StartPlaylist(string playlistName)
        {
            var p = MasterAudio.FindPlaylist(playlistName);
            if (p == null) { Debug.LogWarning("Could not find Playlist '" + playlistName + "'."); return; }
            CurrentPlaylist = p;
            PlaySong(0);
        }

        public void ChangePlaylistByName(string playlistName, bool playFirstClip = true)
        {
            var p = MasterAudio.FindPlaylist(playlistName);
            if (p == null) { Debug.LogWarning("Could not find Playlist '" + playlistName + "'."); return; }
            CurrentPlaylist = p;
            if (playFirstClip) PlaySong(0); else StopPlaylist();
        }
        public void ChangePlaylistVolume(float newVolume) => Volume = newVolume;

        /// <summary>
        /// A song change here stops and restarts the one AudioSource at once. MasterAudio's
        /// PlaylistController can crossfade between two audio sources when the song changes.
        /// </summary>
        void PlaySong(int index)
        {
            if (CurrentPlaylist == null || CurrentPlaylist.MusicSettings.Count == 0) { StopPlaylist(); return; }
            songIndex = index;
            CurrentPlaylistClip = CurrentPlaylist.MusicSettings[index];
            songTime = 0;
            PlaylistState = PlaylistStates.Playing;
            Apply();
            ActiveAudioSource.Play();
        }

        public void StopPlaylist()
        {
            PlaylistState = PlaylistStates.Stopped;
            CurrentPlaylistClip = null;
            ActiveAudioSource.Stop();
        }

        public void PlayNextSong()
        {
            if (CurrentPlaylist == null) return;
            int next = songIndex + 1;
            if (next >= CurrentPlaylist.MusicSettings.Count)
            {
                if (!CurrentPlaylist.loopPlaylist) { StopPlaylist(); return; }
                next = 0;
            }
            PlaySong(next);
        }

        public void PlayRandomSong()
        {
            if (CurrentPlaylist != null && CurrentPlaylist.MusicSettings.Count > 0) PlaySong(Random.Range(0, CurrentPlaylist.MusicSettings.Count));
        }

        public bool TriggerPlaylistClip(string clipName)
        {
            int i = CurrentPlaylist == null ? -1 : CurrentPlaylist.MusicSettings.FindIndex(m => m.songName == clipName);
            if (i < 0) { Debug.LogWarning("Could not find clip '" + clipName + "' in current Playlist of '" + name + "'."); return false; }
            PlaySong(i);
            return true;
        }

        // Plays a playlist made of the given clips; none given keeps the current playlist playing.
        public void ChangePlaylistWithCTClipClips(List<AudioClip> clips)
        {
            if (clips == null) return;
            var p = new MasterAudio.Playlist { playlistName = name };
            foreach (var c in clips) p.MusicSettings.Add(new MusicSetting { songName = c.name, length = c.length });
            CurrentPlaylist = p;
            PlaySong(0);
        }

        public bool IsSongPlaying(string songName) => IsPlaying && CurrentPlaylistClip?.songName == songName;

        public void PausePlaylist() { if (IsPlaying) { PlaylistState = PlaylistStates.Paused; ActiveAudioSource.Pause(); } }
        public void UnpausePlaylist() { if (PlaylistState == PlaylistStates.Paused) { PlaylistState = PlaylistStates.Playing; ActiveAudioSource.UnPause(); } }
        public void MutePlaylist() { IsMuted = true; Apply(); }
        public void UnmutePlaylist() { IsMuted = false; Apply(); }
        public void FadeToVolume(float targetVolume, float fadeTime)
            => MasterAudio.StartFade(this, () => volume, x => Volume = x, targetVolume, fadeTime);

        void Apply() => ActiveAudioSource.volume = IsMuted ? 0 : volume * MasterAudio.MasterPlaylistVolume;

        internal void Tick(float dt)
        {
            Apply();
            if (!IsPlaying || CurrentPlaylistClip == null || CurrentPlaylistClip.length <= 0) return;
            songTime += dt;
            if (songTime >= CurrentPlaylistClip.length) PlayNextSong();
        }
    }

    // The game's NodeCanvas MasterAudio actions reach playlist controllers through these; no name means all controllers.
    public static class MasterPlaylistController
    {
        static IEnumerable<PlaylistController> Targets(string name)
        {
            PlaylistController.Instances.RemoveAll(c => c == null);
            if (name == null) return PlaylistController.Instances.ToArray();
            var c = PlaylistController.InstanceByName(name);
            return c == null ? new PlaylistController[0] : new[] { c };
        }

        public static void TriggerPlaylistFade(string name, float volume, float fadeTime)
        {
            foreach (var c in Targets(name == MasterAudio.DefaultPlaylistControllerType && PlaylistController.InstanceByName(name, false) == null ? null : name)) c.FadeToVolume(volume, fadeTime);
        }
        // The game passes a playlist name or a clip of the controller's current playlist.
        public static void StartPlaylistByName(string controllerName, string name, bool playNow = true)
        {
            foreach (var c in Targets(controllerName))
                if (MasterAudio.FindPlaylist(name) != null || c.CurrentPlaylist == null) c.StartPlaylist(name);
                else c.TriggerPlaylistClip(name);
        }
        public static void StopPlaylist(string name = null) { foreach (var c in Targets(name)) c.StopPlaylist(); }
        public static void PausePlaylist(string name = null) { foreach (var c in Targets(name)) c.PausePlaylist(); }
        public static void UnPausePlaylist(string name = null) { foreach (var c in Targets(name)) c.UnpausePlaylist(); }
        public static void PlayNextSong(string name = null) { foreach (var c in Targets(name)) c.PlayNextSong(); }
        public static void PlayRandomSong(string name = null) { foreach (var c in Targets(name)) c.PlayRandomSong(); }
        public static void UnMutePlaylist(string name) { foreach (var c in Targets(name)) c.UnmutePlaylist(); }
        public static void UnMuteAllPlaylists() { foreach (var c in Targets(null)) c.UnmutePlaylist(); }
    }
}

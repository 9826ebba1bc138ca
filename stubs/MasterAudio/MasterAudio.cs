// Stand-in for MasterAudio (DarkTonic.MasterAudio): sound groups, variations and buses kept in memory; no audio output.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
        public bool SoundPlayed, SoundScheduled;
        public SoundGroupVariation ActingVariation;

        // Shortcuts the game calls on a result.
        public Transform transform => ActingVariation != null ? ActingVariation.transform : null;
        public bool HasSound => ActingVariation != null && (SoundPlayed || SoundScheduled);
        public bool IsPlaying => ActingVariation != null && ActingVariation.IsPlaying;
        public int VoiceCount => IsPlaying ? 1 : 0;
        public float cachedClipLength => ActingVariation != null ? ActingVariation.ClipLength : 0;
        public void StopSound() { if (ActingVariation != null) ActingVariation.Stop(); }
    }

    // Stand-in only: what MasterAudio.PlaySound(PlaySoundParams) takes (the game's NodeCanvas action fills it).
    public class PlaySoundParams
    {
        public string soundType, variationName;
        public float volumePercentage = 1, delaySoundTime;
        public bool useFixedPitch;
        public float? pitch;
        public Transform sourceTrans;
        public Vector3? spawnPos;
    }

    public partial class MasterAudio : MonoBehaviour
    {
        public enum AudioLocation { Clip, ResourceFile, FileOnInternet }
        public class AudioGroupInfo { }
        public class AudioInfo { }

        public const string DefaultPlaylistControllerType = "PlaylistController";

        static readonly Dictionary<string, MasterAudioGroup> groups = new Dictionary<string, MasterAudioGroup>();
        static readonly Dictionary<string, float> busVolumes = new Dictionary<string, float>();
        internal static readonly List<Fade> fades = new List<Fade>();
        static MasterAudio instance;
        static float masterVolume = 1, playlistMasterVolume = 1;

        internal class Fade { public object key; public Func<float> get; public Action<float> set; public float from, to, time, duration; public Action done; }

        static MasterAudio()
        {
            EngineLoop.AddSystem(LoopPhase.Update, UpdateAll);
            EngineLoop.AddReset(() =>
            {
                groups.Clear(); busVolumes.Clear(); fades.Clear(); PlaylistController.Instances.Clear(); musicPlaylists.Clear();
                instance = null; masterVolume = playlistMasterVolume = 1;
            });
        }

        public static MasterAudio SafeInstance => instance != null ? instance : null;
        public static MasterAudio Instance
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<MasterAudio>() ?? new GameObject("MasterAudio").AddComponent<MasterAudio>();
                return instance;
            }
        }
        void Awake() { if (instance == null) instance = this; }

        // ---- stand-in only: the scene's setup of groups ----
        public static MasterAudioGroup AddSoundGroup(string name, float clipLength, int voices = 1, string busName = null, bool loop = false)
        {
            if (groups.TryGetValue(name, out var old) && old != null) DestroyImmediate(old.gameObject);
            var go = new GameObject(name);
            go.transform.SetParent(Instance.transform, false);
            var g = go.AddComponent<MasterAudioGroup>();
            g.clipLength = clipLength; g.busName = busName; g.loop = loop;
            for (int i = 0; i < Math.Max(1, voices); i++)
            {
                var v = new GameObject(name + (voices > 1 ? (i + 1).ToString() : "")).AddComponent<SoundGroupVariation>();
                v.transform.SetParent(go.transform, false);
                v.ParentGroup = g;
                v.VarAudio.clip = AudioClip.Create(name, clipLength);
                g.variations.Add(v);
            }
            groups[name] = g;
            return g;
        }

        internal static MasterAudioGroup Find(string name, bool warn = true)
        {
            if (name != null && groups.TryGetValue(name, out var g) && g != null) return g;
            if (warn) Debug.LogWarning("Could not locate group \"" + name + "\".");
            return null;
        }
        internal static float BusVolume(string bus) => bus != null && busVolumes.TryGetValue(bus, out var v) ? v : 1;
        internal static float MasterLevel => masterVolume;

        // ---- playing ----
        static PlaySoundResult Play(string sType, float volume, float? pitch, float delay, string variationName, Transform source, Vector3? pos, bool follow)
        {
            var result = new PlaySoundResult();
            var g = Find(sType);
            if (g == null || !g.gameObject.activeSelf) return result;
            var v = g.FreeVariation(variationName);
            if (v == null) return result;
            v.Begin(volume, pitch ?? 1, delay, source, pos, follow);
            result.ActingVariation = v;
            result.SoundPlayed = delay <= 0;
            result.SoundScheduled = delay > 0;
            return result;
        }

        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, string variationName = null)
            => Play(sType, volumePercentage, pitch, delaySoundTime, variationName, null, null, false);
        // The game's form: at a transform, optionally looping.
        public static PlaySoundResult PlaySound(string sType, Transform sourceTrans, float? pitch, float delaySoundTime, string variationName, bool loop)
        {
            var r = Play(sType, 1, pitch, delaySoundTime, variationName, sourceTrans, null, false);
            if (r.ActingVariation != null) r.ActingVariation.VarAudio.loop = loop;
            return r;
        }
        public static PlaySoundResult PlaySound(PlaySoundParams p)
            => Play(p.soundType, p.volumePercentage, p.useFixedPitch ? p.pitch : null, p.delaySoundTime, p.variationName, p.sourceTrans, p.spawnPos, false);
        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, string variationName = null)
            => PlaySound(sType, volumePercentage, pitch, delaySoundTime, variationName).SoundPlayed;
        public static bool PlaySoundAndForget(string sType, GameObject source) => PlaySound3DAtTransform(sType, source != null ? source.transform : null).SoundPlayed;
        public static PlaySoundResult PlaySound3DAtVector3(string sType, Vector3 sourcePosition, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, string variationName = null)
            => Play(sType, volumePercentage, pitch, delaySoundTime, variationName, null, sourcePosition, false);
        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, string variationName = null)
            => Play(sType, volumePercentage, pitch, delaySoundTime, variationName, sourceTrans, null, false);
        public static PlaySoundResult PlaySound3DFollowTransform(string sType, Transform sourceTrans, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, string variationName = null)
            => Play(sType, volumePercentage, pitch, delaySoundTime, variationName, sourceTrans, null, true);
        public static PlaySoundResult PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, string variationName = null)
            => PlaySound3DAtTransform(sType, sourceTrans, volumePercentage, pitch, delaySoundTime, variationName);
        // The game's form: at a transform, calling onStart when it starts and onEnd when it stops.
        public static PlaySoundResult PlaySound3DAndForget(string sType, Transform sourceTrans, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, Action onStart = null, Action onEnd = null)
        {
            var r = PlaySound3DAtTransform(sType, sourceTrans, volumePercentage, pitch, delaySoundTime);
            if (r.ActingVariation != null) { r.ActingVariation.ended = onEnd; onStart?.Invoke(); }
            return r;
        }
        public static PlaySoundResult PlaySound3DFollowTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, string variationName = null)
            => PlaySound3DFollowTransform(sType, sourceTrans, volumePercentage, pitch, delaySoundTime, variationName);

        public static void AttachToSource(Transform variationTransform, Transform sourceTrans)
        {
            var v = variationTransform != null ? variationTransform.GetComponent<SoundGroupVariation>() : null;
            if (v != null) v.SetCustomFollowTransform(sourceTrans != null ? sourceTrans : v.source);
        }

        // ---- stopping and state ----
        static IEnumerable<SoundGroupVariation> Playing(MasterAudioGroup g)
        {
            if (g == null) yield break;
            foreach (var v in g.variations) if (v != null && v.IsPlaying) yield return v;
        }
        static IEnumerable<SoundGroupVariation> AllPlaying()
        {
            foreach (var g in new List<MasterAudioGroup>(groups.Values)) foreach (var v in Playing(g)) yield return v;
        }

        public static void StopAllOfSound(string sType, Transform sourceTrans = null)
        {
            foreach (var v in new List<SoundGroupVariation>(Playing(Find(sType))))
                if (sourceTrans == null || v.source == sourceTrans) v.Stop();
        }
        public static void StopSoundGroupOfTransform(Transform sourceTrans, string sType) => StopAllOfSound(sType, sourceTrans);
        public static void StopAllSoundsOfTransform(Transform sourceTrans)
        {
            foreach (var v in new List<SoundGroupVariation>(AllPlaying())) if (v.source == sourceTrans) v.Stop();
        }
        public static void StopBus(string busName)
        {
            foreach (var v in new List<SoundGroupVariation>(AllPlaying())) if (v.ParentGroup.busName == busName) v.Stop();
        }
        // Bus fades of this game's MasterAudio build, each named by the caller: StopBusFadeIn fades the bus out
        // to silence over fadeTime (0: at once), FadeBusToVolume fades it to a volume.
        public static void StopBusFadeIn(string busName, float fadeTime, string fadeName) => FadeBusToVolume(busName, 0, fadeTime, fadeName);
        public static void FadeBusToVolume(string busName, float newVolume, float fadeTime, string fadeName)
            => StartFade(string.Intern("bus:" + busName), () => BusVolume(busName), x => busVolumes[busName] = x, newVolume, fadeTime);
        public static void FadeOutAllOfSound(string sType, float fadeTime)
        {
            foreach (var v in new List<SoundGroupVariation>(Playing(Find(sType)))) v.FadeOutNow(fadeTime);
        }
        public static bool GroupIsPlaying(string sType)
        {
            foreach (var _ in Playing(Find(sType, false))) return true;
            return false;
        }
        public static bool IsSourcePlaying(SoundGroupVariation variation) => variation != null && variation.IsPlaying;
        public static bool HasAsyncSpawnCompleted(GameObject go) => true;

        // ---- group volume, pitch, mute ----
        public static MasterAudioGroup GetGroupByName(string sType) => Find(sType);
        public static bool SoundGroupExists(string soundGroupName) => Find(soundGroupName) != null;
        public static void ChangeGroupVolumeToAbsolute(string sType, float volume) { var g = Find(sType); if (g != null) g.groupMasterVolume = volume; }
        public static void ResetGroupVolume(string sType) { var g = Find(sType); if (g != null) g.groupMasterVolume = g.originalVolume; }
        public static void SetMuteGroup(string sType, bool mute) { var g = Find(sType); if (g != null) g.isMuted = mute; }
        public static void SetGroupPitch(string sType, float pitch) { var g = Find(sType); if (g != null) foreach (var v in g.variations) v.pitch = pitch; }
        public static void ChangeGroupPan(string sType, int panType, float panStereo) { var g = Find(sType); if (g != null) g.panStereo = panStereo; }
        public static int GetGroupBusVoiceLimit(string sType) { var g = Find(sType); return g == null ? 0 : g.variations.Count; }
        public static void DeactivateGroup(string sType)
        {
            var g = Find(sType);
            if (g == null) return;
            StopAllOfSound(sType);
            g.gameObject.SetActive(false);
        }
        public static void FadeSoundGroupToVolume(string sType, float newVolume, float fadeTime, Action completionCallback = null)
        {
            var g = Find(sType);
            if (g != null) StartFade(g, () => g.groupMasterVolume, x => g.groupMasterVolume = x, newVolume, fadeTime, completionCallback);
        }

        public static float MasterVolumeLevel { get => masterVolume; set => masterVolume = value; }
        public static float MasterPlaylistVolume { get => playlistMasterVolume; set => playlistMasterVolume = value; }
        public static bool MixerPaused { get; private set; }
        public static void PauseMixer() => MixerPaused = true;
        public static void UnpauseMixer() => MixerPaused = false;

        // ---- playlists, on the default controller unless named ----
        public static PlaylistController PlaylistsController => PlaylistController.Default;
        public static PlaylistController GrabPlaylist(string controllerName) => PlaylistController.InstanceByName(controllerName);
        public static PlaylistController GetPlaylistController(string controllerName) => PlaylistController.InstanceByName(controllerName);
        public static bool TriggerPlaylistClip(string clipName, float atTime = 0) => PlaylistController.Default.TriggerPlaylistClip(clipName);
        public static void StartPlaylist(string playlistName) => PlaylistController.Default.StartPlaylist(playlistName);
        public static void StopPlaylist() { foreach (var c in PlaylistController.Instances.ToArray()) c.StopPlaylist(); }
        public static void StopPlaylist(string controllerName) => PlaylistController.InstanceByName(controllerName)?.StopPlaylist();
        public static void FadeInPlaylist(float targetVolume, float fadeTime) => PlaylistController.Default.FadeToVolume(targetVolume, fadeTime);
        public static void SetPlaylistVolume(float volume, float fadeTime) => PlaylistController.Default.FadeToVolume(volume, fadeTime);
        public static bool SongsIsPlaying(string controllerName) => PlaylistController.InstanceByName(controllerName, false)?.IsPlaying ?? false;
        // A controller or group by name; the default controller type, when no controller has that name, stands for all the scene's controllers.
        public static bool SoundsFading(string name)
        {
            if (name == DefaultPlaylistControllerType && PlaylistController.InstanceByName(name, false) == null)
                return PlaylistController.Instances.Exists(c => c != null && fades.Exists(f => f.key == (object)c));
            object key = (object)PlaylistController.InstanceByName(name, false) ?? Find(name, false);
            return key != null && fades.Exists(f => f.key == key);
        }

        // ---- fades over frames ----
        internal static void StartFade(object key, Func<float> get, Action<float> set, float to, float duration, Action done = null)
        {
            fades.RemoveAll(f => f.key == key);
            if (duration <= 0) { set(to); done?.Invoke(); return; }
            fades.Add(new Fade { key = key, get = get, set = set, from = get(), to = to, duration = duration, done = done });
        }

        static void UpdateAll()
        {
            float dt = Time.deltaTime;
            foreach (var f in fades.ToArray())
            {
                if (f.key is UnityEngine.Object o && o == null) { fades.Remove(f); continue; }
                f.time += dt;
                float k = Math.Min(1, f.time / f.duration);
                f.set(f.from + (f.to - f.from) * k);
                if (k >= 1) { fades.Remove(f); f.done?.Invoke(); }
            }
            if (!MixerPaused) foreach (var v in new List<SoundGroupVariation>(AllPlaying())) v.Tick(dt);
            foreach (var c in PlaylistController.Instances.ToArray()) if (c != null) c.Tick(dt);
        }
    }

    public class MasterAudioGroup : MonoBehaviour
    {
        public float groupMasterVolume = 1, originalVolume = 1, clipLength, panStereo;
        public bool isMuted, loop;
        public string busName;
        internal readonly List<SoundGroupVariation> variations = new List<SoundGroupVariation>();

        public string GroupName => name;
        public int ActiveVoices { get { int n = 0; foreach (var v in variations) if (v.IsPlaying) n++; return n; } }

        internal SoundGroupVariation FreeVariation(string variationName)
        {
            SoundGroupVariation oldest = null;
            foreach (var v in variations)
            {
                if (variationName != null && v.name != variationName) continue;
                if (!v.IsPlaying) return v;
                if (oldest == null || v.elapsed > oldest.elapsed) oldest = v;
            }
            return oldest; // all voices busy: the longest-playing one is retriggered
        }
    }

    public class SoundGroupVariation : MonoBehaviour
    {
        public MasterAudio.AudioLocation audLocation;
        public MasterAudioGroup ParentGroup { get; internal set; }
        public Transform ObjectToFollow { get; private set; }
        public bool IsPlaying { get; private set; }
        internal Transform source;
        internal float elapsed, delayLeft, volumePercentage = 1, fade = 1, pitch = 1;
        internal bool follow;
        internal Vector3? position;
        internal Action ended;
        AudioSource audio;

        public AudioSource VarAudio => audio != null ? audio : (audio = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>());
        public AudioSource VarAudioSource => VarAudio;
        public string VariationName => name;
        public Transform VariationTransform => transform;
        public AudioSource ActingClip => VarAudio;
        public float CurrentTime => elapsed;
        public float ClipLength => VarAudio.clip != null ? VarAudio.clip.length : ParentGroup.clipLength;
        public float MixerVolume { get; set; } // dB

        public void Play() => Begin(volumePercentage, pitch, 0, source, position, follow);
        public void PlaySound() => Play();
        public void StopVariation(float fadeTime = 0) { if (fadeTime > 0) FadeOutNow(fadeTime); else Stop(); }

        internal void Begin(float volume, float pitchValue, float delay, Transform src, Vector3? pos, bool doFollow)
        {
            volumePercentage = volume; pitch = pitchValue; delayLeft = delay; source = src; follow = doFollow; position = pos; ended = null;
            elapsed = 0; fade = 1; IsPlaying = true;
            MasterAudio.fades.RemoveAll(f => f.key == (object)this);
            ObjectToFollow = doFollow ? src : null;
            if (src != null) transform.position = src.position;
            else if (pos.HasValue) transform.position = pos.Value;
            ApplyVolume();
            VarAudio.loop = ParentGroup.loop;
            if (delay <= 0) VarAudio.Play();
        }

        internal void Tick(float dt)
        {
            if (ObjectToFollow != null) transform.position = ObjectToFollow.position;
            if (delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > 0) return;
                dt = -delayLeft; delayLeft = 0; VarAudio.Play();
            }
            elapsed += dt * Math.Abs(pitch);
            ApplyVolume();
            // Playback ends when the elapsed time, counted from frame time scaled by the absolute
            // pitch, reaches the clip length. The audio source finishing does not end it in this
            // stub, unlike MasterAudio, which plays real audio.
            if (!VarAudio.loop && elapsed >= ClipLength) Stop();
        }

        void ApplyVolume()
        {
            var g = ParentGroup;
            VarAudio.volume = g.isMuted ? 0 : volumePercentage * fade * g.groupMasterVolume * MasterAudio.BusVolume(g.busName) * MasterAudio.MasterLevel * Mathf.Pow(10, MixerVolume / 20);
            VarAudio.pitch = pitch;
            VarAudio.panStereo = g.panStereo;
        }

        public void SetCustomFollowTransform(Transform follow) { ObjectToFollow = follow; if (follow != null) source = follow; }

        public void Stop()
        {
            if (!IsPlaying) return;
            IsPlaying = false; ObjectToFollow = null;
            MasterAudio.fades.RemoveAll(f => f.key == (object)this);
            VarAudio.Stop();
            var e = ended; ended = null; e?.Invoke();
        }

        public void FadeToVolume(float newVolume, float fadeTime)
            => MasterAudio.StartFade(this, () => fade, x => fade = x, newVolume, fadeTime);
        public void FadeOutNow(float fadeTime = 0.5f)
        {
            if (IsPlaying) MasterAudio.StartFade(this, () => fade, x => fade = x, 0, fadeTime, Stop);
        }
    }
}

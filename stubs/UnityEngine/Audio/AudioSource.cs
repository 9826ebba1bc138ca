// Stand-in for UnityEngine: AudioSource, AudioClip, AudioListener and the audio enums (nothing is heard; play time advances).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        // Stand-in only: a clip of the given length in seconds.
        public static AudioClip Create(string name, float seconds, int frequency = 44100) => Create(name, (int)Math.Round(seconds * frequency), 1, frequency, false);
    }

    public sealed class AudioListener : Behaviour
    {
        static AudioListener() => EngineLoop.AddReset(() => { volume = 1f; pause = false; });
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
    }

    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> all = new List<AudioSource>();
        static AudioSource()
        {
            EngineLoop.AddSystem(LoopPhase.Update, UpdateAll);
            EngineLoop.AddReset(all.Clear);
        }
        public AudioSource() { all.Add(this); }

        public AudioClip clip;
        public AudioMixerGroup outputAudioMixerGroup;
        public float volume = 1f, pitch = 1f, spatialBlend, panStereo, spread, dopplerLevel = 1f, reverbZoneMix = 1f;
        public float minDistance = 1f, maxDistance = 500f;
        public bool loop, mute, playOnAwake = true, bypassEffects, ignoreListenerPause, ignoreListenerVolume;
        public int priority = 128;
        public AudioRolloffMode rolloffMode;
        public AudioVelocityUpdateMode velocityUpdateMode;

        float m_time, delay;
        bool playing, paused;
        readonly List<float> oneShots = new List<float>();

        public float time { get => m_time; set => m_time = clip != null ? Mathf.Clamp(value, 0f, clip.length) : 0f; }
        public bool isPlaying => (playing && !paused) || oneShots.Count > 0;

        public void Play() { if (clip == null) return; playing = true; paused = false; delay = 0f; m_time = 0f; }
        public void PlayDelayed(float delay) { Play(); this.delay = Math.Max(0f, delay); }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// volumeScale is ignored, and only the clip's length is kept as a countdown so that
        /// isPlaying stays true until it runs out.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null && clip.length > 0f) oneShots.Add(clip.length); }
        public void Stop() { playing = paused = false; m_time = 0f; delay = 0f; oneShots.Clear(); }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() => paused = false;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var s = go.AddComponent<AudioSource>();
            s.clip = clip; s.spatialBlend = 1f; s.volume = volume;
            s.Play();
            Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() => Stop();

        static void UpdateAll()
        {
            all.RemoveAll(s => s == null);
            float dt = Time.unscaledDeltaTime;
            foreach (var s in all.ToArray())
                if (s.isActiveAndEnabled && !(AudioListener.pause && !s.ignoreListenerPause)) s.Advance(dt);
        }

        void Advance(float dt)
        {
            // A negative pitch still moves time forward here, whereas Unity plays the clip
            // backwards.
            float step = dt * Math.Abs(pitch);
            for (int i = oneShots.Count - 1; i >= 0; i--) if ((oneShots[i] -= step) <= 0f) oneShots.RemoveAt(i);
            if (!playing || paused) return;
            if (delay > 0f) { delay -= dt; if (delay > 0f) return; step = -delay * Math.Abs(pitch); delay = 0f; }
            float len = clip != null ? clip.length : 0f;
            m_time += step;
            if (m_time < len) return;
            if (loop && len > 0f) m_time %= len;
            else { playing = false; m_time = 0f; }
        }
    }
}

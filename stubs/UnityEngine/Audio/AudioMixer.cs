// Stand-in for UnityEngine.Audio: AudioMixer (exposed parameters stored), AudioMixerGroup, AudioMixerSnapshot.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public enum AudioMixerUpdateMode { Normal, UnscaledTime }

    public class AudioMixer : Object
    {
        readonly List<string> names = new List<string>();
        readonly List<float> values = new List<float>();
        internal readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        internal readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();

        // Stand-in only: Unity's assets are authored in the editor. A new mixer has a "Master" group and one "Snapshot".
        public AudioMixer(string name = "AudioMixer")
        {
            this.name = name;
            AddGroup("Master");
            snapshots.Add(new AudioMixerSnapshot(this, "Snapshot"));
            TransitionTarget = snapshots[0];
        }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }
        // Stand-in only: the snapshot last transitioned to (the heaviest one for TransitionToSnapshots).
        public AudioMixerSnapshot TransitionTarget { get; private set; }

        // Stand-in only: adds a group under a path such as "Master/Music".
        public AudioMixerGroup AddGroup(string path)
        {
            var g = new AudioMixerGroup(this, path.Split('/').Last()) { path = path };
            groups.Add(g);
            return g;
        }
        // Stand-in only: adds a snapshot.
        public AudioMixerSnapshot AddSnapshot(string name) { var s = new AudioMixerSnapshot(this, name); snapshots.Add(s); return s; }

        public bool SetFloat(string name, float value)
        {
            int i = names.IndexOf(name);
            if (i < 0) { names.Add(name); values.Add(value); } else values[i] = value;
            // Any name is stored and true is always returned, whereas Unity returns false for a
            // name that is not an exposed parameter.
            return true;
        }
        public bool GetFloat(string name, out float value)
        {
            int i = names.IndexOf(name);
            // A name never set gives 0 and false here, whereas Unity returns true with the current
            // value for any exposed parameter.
            value = i >= 0 ? values[i] : 0f;
            return i >= 0;
        }
        public bool ClearFloat(string name)
        {
            int i = names.IndexOf(name);
            if (i < 0) return false;
            names.RemoveAt(i); values.RemoveAt(i);
            return true;
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath) =>
            groups.Where(g => string.IsNullOrEmpty(subPath) || g.path == subPath || g.path.EndsWith("/" + subPath) || g.path.StartsWith(subPath + "/") || g.path.Contains(subPath)).ToArray();
        public AudioMixerSnapshot FindSnapshot(string name) => snapshots.FirstOrDefault(s => s.name == name);

        /// <summary>
        /// timeToReach is ignored and nothing is blended: the heaviest snapshot becomes the target
        /// at once, whereas Unity moves toward the weighted mix over that time; an empty array
        /// leaves the target as it was.
        /// </summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            int best = -1;
            for (int i = 0; i < snapshots.Length; i++) if (best < 0 || weights[i] > weights[best]) best = i;
            if (best >= 0) TransitionTarget = snapshots[best];
        }
        internal void Transition(AudioMixerSnapshot s) => TransitionTarget = s;
    }

    public class AudioMixerGroup : Object
    {
        internal string path;
        internal AudioMixerGroup(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }
        public AudioMixer audioMixer { get; }
    }

    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }
        public AudioMixer audioMixer { get; }
        /// <summary>
        /// timeToReach is ignored here, whereas Unity fades to the snapshot over that many seconds.
        /// </summary>
        public void TransitionTo(float timeToReach) => audioMixer.Transition(this);
    }
}

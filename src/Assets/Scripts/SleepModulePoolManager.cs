using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace PoolNames
{
    // Pools by name: the sound pools of the phoenix (each also the MasterAudio group it plays) and the generic spawn pool.
    public static class PoolName
    {
        public const string Generic = "Generic";
        public const string BirdAltitudeSounds = "BirdAltitudeSounds";
        public const string BirdMaterialSounds = "BirdMaterialSounds";
        public const string BirdSpeedSounds = "BirdSpeedSounds";
        public const string BirdWindSounds = "BirdWindSounds";
    }
}

namespace TalneRex.Utility
{
    // Pools of sounds by name: each plays MasterAudio groups and keeps the sounds it tracks (the long, looping ones).
    public class SleepModulePoolManager
    {
        /// <summary>
        /// One pool per name, made on demand by Get and dropped on every EngineLoop reset.
        /// </summary>
        public static readonly Dictionary<string, SleepModulePoolManager> _pools = new Dictionary<string, SleepModulePoolManager>();

        static SleepModulePoolManager()
        {
            // Runs once, when the type is first used, so the reset hook is registered a single
            // time.
            EngineLoop.AddReset(() => _pools.Clear());
        }

        public string name;
        public List<PlaySoundResult> _tracked = new List<PlaySoundResult>();

        /// <summary>
        /// The same name returns the same instance until the next reset; a null name throws from
        /// the dictionary.
        /// </summary>
        public static SleepModulePoolManager Get(string inName)
        {
            SleepModulePoolManager pool;
            if (!_pools.TryGetValue(inName, out pool))
                _pools[inName] = pool = new SleepModulePoolManager { name = inName };
            return pool;
        }

        // Plays the group at the source and keeps the sound.
        public PlaySoundResult TrackedPlaySound(string inSoundGroup, Transform inSource, float inVolume, bool inLoop, bool inFollow, bool in3D)
        {
            PlaySoundResult result = Play(inSoundGroup, null, inSource, inVolume, 1f, null, inLoop, inFollow, in3D);
            // Finished sounds are pruned on each tracked play, so the list holds sounds still
            // playing plus the new one.
            _tracked.RemoveAll(r => r == null || !r.IsPlaying);
            // A failed play is still returned but never tracked.
            if (result.SoundPlayed)
                _tracked.Add(result);
            return result;
        }

        // Plays the group (or the given variation of it) at the source, from the clip when one is given, without keeping the sound.
        public PlaySoundResult TrackedPlaySoundAndForget(string inSoundGroup, Transform inSource, float inVolume, float inPitch, AudioClip inClip = null, bool inLoop = false, bool inFollow = false, bool in3D = false, string inVariation = null)
        {
            return Play(inSoundGroup, inVariation, inSource, inVolume, inPitch, inClip, inLoop, inFollow, in3D);
        }

        // Plays a variation of the group without a source (2D).
        public PlaySoundResult TrackedPlaySoundAndForget(string inSoundGroup, string inVariation, float inVolume, float inPitch, AudioClip inClip = null)
        {
            return Play(inSoundGroup, inVariation, null, inVolume, inPitch, inClip, false, false, false);
        }

        PlaySoundResult Play(string inSoundGroup, string inVariation, Transform inSource, float inVolume, float inPitch, AudioClip inClip, bool inLoop, bool inFollow, bool in3D)
        {
            // An empty variation name is passed on as null.
            string variation = string.IsNullOrEmpty(inVariation) ? null : inVariation;
            PlaySoundResult result;
            // No source plays in 2D; with a source, inFollow follows it, otherwise the sound plays
            // at its position.
            if (inSource == null)
                result = MasterAudio.PlaySound(inSoundGroup, inVolume, inPitch, 0f, variation);
            else if (inFollow)
                result = MasterAudio.PlaySound3DFollowTransform(inSoundGroup, inSource, inVolume, inPitch, 0f, variation);
            else
                result = MasterAudio.PlaySound3DAtTransform(inSoundGroup, inSource, inVolume, inPitch, 0f, variation);
            // Nothing played, so there is no audio source to set up.
            if (result.ActingVariation == null)
                return result;
            AudioSource audio = result.ActingVariation.VarAudio;
            audio.loop = inLoop;
            // This overrides the group's setting: 1 is fully 3D, 0 fully 2D.
            audio.spatialBlend = in3D ? 1f : 0f;
            // The group has already started its own clip, so a given clip needs the source
            // restarted.
            if (inClip != null)
            {
                audio.clip = inClip;
                audio.Play();
            }
            return result;
        }
    }
}

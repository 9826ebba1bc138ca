using DarkTonic.MasterAudio;
using UnityEngine;

namespace TalneRex.Sound
{
    // A MasterAudio sound group that plays and fades up to its volume.
    [System.Serializable]
    public class FadeMasterAudioGroup
    {
        public string soundGroup;
        [Range(0f, 1f)]
        public float volume = 1f;
        public float fadeTime = 1f;

        public void Play()
        {
            MasterAudio.ChangeGroupVolumeToAbsolute(soundGroup, 0f);
            MasterAudio.PlaySoundAndForget(soundGroup);
            MasterAudio.FadeSoundGroupToVolume(soundGroup, volume, fadeTime);
        }
    }
}

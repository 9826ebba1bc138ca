/*
 * Holds a list of fade steps as an editor-made asset and applies them to the shared AudioManager
 * in array order. For each step, EvaluateAudioFaders first sets or leaves the mute state, then may
 * stop the music, then starts the volume fade.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Audio
{
    [CreateAssetMenu(fileName = "AudioFaderProfile", menuName = "Audio Fader Profile", order = 300)]
    public class AudioFaderProfile : ScriptableObject
    {
        [System.Serializable]
        public class AudioFader
        {
            public AudioType audioType;
            public AudioFadeType audioFadeType;

            [Range(0.0f, 1.0f)]
            public float endVolume;
            public float fadeTime;

            /// <summary>
            /// A value of -1 leaves the mute state alone. A value of 0 unmutes the step's audio
            /// type and 1 mutes it, since only 1 passes true to SetMute.
            /// </summary>
            [Range(-1, 1)]
            public int toggleMute;

            public bool stopMusic;
        }

        public AudioFader[] audioFaders;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EvaluateAudioFaders()
        {
            AudioManager audioManager = AudioManager.Instance;

            for(int i = 0; i < audioFaders.Length; i++)
            {
                AudioFader audioFader = audioFaders[i];

                if(audioFader.toggleMute >= 0)
                    audioManager.SetMute(audioFader.audioType, audioFader.toggleMute == 1);

                if(audioFader.stopMusic)
                    audioManager.StopMusic();

                audioManager.AudioFader(audioFader.audioType, audioFader.audioFadeType, audioFader.endVolume, audioFader.fadeTime);
            }
        }
    }
}

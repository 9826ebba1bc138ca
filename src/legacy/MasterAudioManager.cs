using DarkTonic.MasterAudio;
using UnityEngine;

namespace TalneRex.Sound
{
    // Plays MasterAudio's sound groups by name.
    public static class MasterAudioManager
    {
        // At the source, which it follows; at no place when there is none.
        public static PlaySoundResult Play(string inSoundGroup, Transform inSource, float? inPitch)
        {
            if (inSource == null)
                return MasterAudio.PlaySound(inSoundGroup, 1f, inPitch);
            return MasterAudio.PlaySound3DFollowTransform(inSoundGroup, inSource, 1f, inPitch);
        }
    }
}

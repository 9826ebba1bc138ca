using UnityEngine;

namespace TalneRex.Audio
{
    // A sound played where this object is, when told to.
    public class TriggerableAudio : MonoBehaviour
    {
        public PoolNames.MasterAudioSound playSoundName;

        // The player character is there to hear what is played for it.
        public static bool IAvailableAudioControllerForPlayerCharacterIsAvailableStatusBecameTrue()
        {
            return Player.Local != null;
        }

        public void Play()
        {
            playSoundName.Play(transform);
        }
    }
}

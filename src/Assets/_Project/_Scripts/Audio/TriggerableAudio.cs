using UnityEngine;

namespace TalneRex.Audio
{
    // A sound played where this object is, when told to.
    public class TriggerableAudio : MonoBehaviour
    {
        public PoolNames.MasterAudioSound playSoundName;

        public void Play()
        {
            playSoundName.Play(transform);
        }
    }
}

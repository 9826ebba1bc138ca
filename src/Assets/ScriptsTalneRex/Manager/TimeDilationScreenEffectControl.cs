using UnityEngine;

namespace TalneRex.Manager
{
    // The screen effect of bullet time: its rain keeps falling while time is slowed, and a sound marks its end.
    public class TimeDilationScreenEffectControl : MonoBehaviour
    {
        public static TimeDilationScreenEffectControl _instance;
        public ParticleSystem rain;
        public PoolNames.MasterAudioSound bulletTimeEndedSound;

        public void Awake()
        {
            _instance = this;
        }

        public static void ExtendRain()
        {
            if (_instance != null && _instance.rain != null)
                _instance.rain.Play();
        }

        public static void BulletTimeEnded()
        {
            if (_instance != null && _instance.bulletTimeEndedSound != null)
                _instance.bulletTimeEndedSound.Play();
        }
    }
}

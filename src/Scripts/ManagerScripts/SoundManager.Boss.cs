using TalneRex.Sound;

namespace TalneRex.Manager
{
    public partial class SoundManager
    {
        // Played when a boss is defeated.
        public FadeMasterAudioGroup bossSoundGroup = new FadeMasterAudioGroup();
    }
}

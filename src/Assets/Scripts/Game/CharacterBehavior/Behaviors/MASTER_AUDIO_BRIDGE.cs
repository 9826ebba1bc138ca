using DarkTonic.MasterAudio;

// Plays the game's sound settings through MasterAudio.
public class MASTER_AUDIO_BRIDGE
{
    public static readonly MASTER_AUDIO_BRIDGE instance = new MASTER_AUDIO_BRIDGE();

    public PlaySoundResult PlaySound(PoolNames.MasterAudioSound inSound)
    {
        return inSound == null ? null : inSound.Play();
    }
}

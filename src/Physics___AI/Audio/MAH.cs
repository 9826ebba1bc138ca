using DarkTonic.MasterAudio;

// The game's short way to play a sound effect through MasterAudio.
public static class MAH
{
    public static void PlaySfx(PoolNames.MasterAudioSound inSound)
    {
        MasterAudio.PlaySound(inSound);
    }
}

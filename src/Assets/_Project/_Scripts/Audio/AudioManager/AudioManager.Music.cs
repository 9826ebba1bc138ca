using DarkTonic.MasterAudio;

public partial class AudioManager
{
    // A piece of music that plays once over the rest: its sound group.
    public static void PlayMusic(string inSoundGroup)
    {
        MasterAudio.PlaySoundAndForget(inSoundGroup);
    }
}

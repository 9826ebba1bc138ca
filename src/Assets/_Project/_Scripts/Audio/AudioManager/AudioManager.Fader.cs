using DarkTonic.MasterAudio;

// What an AudioFaderProfile asks of the audio: mutes and fades on GameMain's mixer, and stopping the music playlist.
public partial class AudioManager
{
    public void SetMute(AudioType inAudioType, bool inMute)
    {
        if (GameMain.Inst != null)
            GameMain.Inst.ToggleMute(inAudioType, inMute);
    }

    public void StopMusic()
    {
        if (MusicManager.Available)
            MusicManager.Inst.StopMusic();
        else
            MasterAudio.StopPlaylist(MusicManager.MusicPlaylistName);
    }

    public void AudioFader(AudioType inAudioType, AudioFadeType inFadeType, float inEndVolume, float inFadeTime)
    {
        if (GameMain.Inst != null)
            GameMain.Inst.FadeAudio(inAudioType, inFadeType, inEndVolume, inFadeTime);
    }
}

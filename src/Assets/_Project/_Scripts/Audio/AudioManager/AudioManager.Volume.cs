using DarkTonic.MasterAudio;

public partial class AudioManager
{
    // The volume of the sound's group: 0 when there is no such group.
    public float GetVolume(PoolNames.MasterAudioSound inSound)
    {
        MasterAudioGroup group = MasterAudio.GetGroupByName(inSound);
        return group != null ? group.groupMasterVolume : 0f;
    }

    public void SetVolume(PoolNames.MasterAudioSound inSound, float inVolume)
    {
        MasterAudio.ChangeGroupVolumeToAbsolute(inSound, inVolume);
    }
}

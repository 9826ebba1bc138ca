using DarkTonic.MasterAudio;
using UnityEngine;

// Game audio as the menus and effects reach it: the music and sound levels live in GameMain and its mixer, sounds play through MasterAudio.
public partial class AudioManager
{
    public static readonly AudioManager Instance = new AudioManager();

    public static readonly AudioType[] SoundTypes = { AudioType.Cutscene, AudioType.Environment, AudioType.Character, AudioType.UI };

    // The level is kept (and saved under GameMain's key); the mixer follows it unless the pause holds the audio down.
    public void SetMasterSoundVolume(float inVolume)
    {
        PlayerPrefs.SetFloat("SFXVolume", inVolume);
        GameMain main = GameMain.Inst;
        if (main == null)
            return;
        main.SFXVolumeLevel = inVolume;
        if (!GameMain.Paused)
            foreach (AudioType type in SoundTypes)
                main.ToggleMute(type, false);
    }

    public void SetMasterMusicVolume(float inVolume)
    {
        PlayerPrefs.SetFloat("MusicVolume", inVolume);
        GameMain main = GameMain.Inst;
        if (main == null)
            return;
        main.MusicVolumeLevel = inVolume;
        if (!GameMain.Paused)
            main.ToggleMute(AudioType.Music, false);
    }

    public void PlayOneShot(PoolNames.MasterAudioSound inSound, Vector3 inPosition, float inVolume)
    {
        if (inSound != null && inSound.playSound)
            MasterAudio.PlaySound3DAtVector3(inSound.group.ToString(), inPosition, inVolume);
    }
}

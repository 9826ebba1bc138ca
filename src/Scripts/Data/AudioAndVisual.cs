namespace TalneRex.Data
{
    /// <summary>
    /// The audio and visual options kept in the prefs; Before() takes the game's current volume levels in before a save.
    /// </summary>
    public class AudioAndVisual
    {
        public PrefsData _prefsData;

        public AudioAndVisual(PrefsData inPrefsData)
        {
            _prefsData = inPrefsData;
        }

        public void Before()
        {
            OptionSave option = _prefsData.OptionSettingSave;
            option.musicVolume = GameMain._musicVolumeLevel;
            option.soundVolume = GameMain._sfxVolumeLevel;
        }
    }
}

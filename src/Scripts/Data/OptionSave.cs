using System;

namespace TalneRex.Data
{
    public enum OptionType
    {
        NONE,
    }

    /// <summary>
    /// The option settings kept in a save file.
    /// </summary>
    [Serializable]
    public class OptionSave
    {
        public int languageID;
        public int noRapidTap;
        public float horizontalViewSensitivity;
        public float verticalViewSensitivity;
        public float cameraDistance;
        public int invertCameraVertical;
        public int invertCameraHorizontal;
        public int lockOnRequiresEnemies;
        public int hasChangedHUD;
        public int dockedHUD;
        public int floatingHUD;
        public int autoHideHUD;
        public float cinematicSideOffset;
        public float cameraShakeScale;
        public float soundVolume;
        public float musicVolume;
        public float vibrationIntensity;
        public int adaptiveTriggerToggle;
        public int fontID;
        public int statPagePos;
        public int ppPreset;
        public int logitechLightLevels;
        public int bossShakeIntensity;

        // An option of a saved world object: its static and dynamic names and kind.
        public string staticOptionName;
        public string dynamicOptionName;
        public OptionType type;
    }
}

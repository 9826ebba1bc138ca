/*
 * Binds the options menu widgets to PlayerPrefs and to the live game systems, and also hosts debug
 * actions. Start runs LoadOptionValues, which fills in missing keys with defaults or, on a first
 * run or an older option version, forces every default. OnEnable then reads those keys into the
 * sliders, toggles and dropdowns and pushes each value to the camera, audio, HUD and controller
 * systems. Widget events change the live systems directly, and ApplyOptionValues writes widget
 * state back to PlayerPrefs and reloads. An OptionSave can be imported into PlayerPrefs or filled
 * from them, and the chosen font is applied to child texts with a per-font size adjustment.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using RootMotion.Dynamics;
using UnityEngine.UI;
using TalneRex.UI;
using TalneRex.Audio;
using TalneRex.Data;
using TalneRex.Users;
using TalneRex.Controllers;
using InControl;

/// <summary>
/// Derives from UIWindow; its OnEnable and OnDisable overrides call the base versions first.
/// </summary>
public class OptionsLogic : UIWindow {
    /// <summary>
    /// Process-wide copy of the no-rapid-tap option. LoadDefaultOptionValues and the OptionSave
    /// import refresh it from PlayerPrefs, and ApplyOptionValues writes it back.
    /// </summary>
    public static bool NoRapidTap = false;

    public const string PlayerPrefsControllerType = "Controller_Type";

    public Text uiGameVersion;
    public Toggle invertCameraVerticalToggle;
    public Toggle invertCameraHorizontalToggle;
    public Toggle logitechLightsToggle;
    public Toggle lockOnRequiresEnemiesToggle;
    public Slider    horizontalViewSensitivitySlider;
    public Slider    verticalViewSensitivitySlider;
    public Slider    cinematicSideOffsetSlider;
    public Slider    cameraShakeSlider;
    public Slider    soundVolumeSlider;
    public Slider    musicVolumeSlider;
    public Slider    vibrationIntensitySlider;
    public Toggle    adaptiveTriggerToggle;
    public Slider    cameraDistanceSlider;
    public Dropdown  postProcessPresetDropdown;
    public Dropdown  dockedHUDDropdown;
    public Dropdown  floatingHUDDropdown;
    public Dropdown  bossShakeDropdown;
    public Dropdown  fontDropdown;

    [System.Serializable]
    public class FontSetup {
        public Font font;
        public int sizeDelta = 0;
    }

    /// <summary>
    /// Indexed by the stored font option, so every index the font dropdown can produce, and the
    /// default of 0, must be within this array.
    /// </summary>
    public FontSetup [] fonts;
    public List<Text> ignoreTexts;

    [Header ("Debug")]
    public Slider timeOfDaySlider;
    public InputField spawnByID;
    public Dropdown spawnTypeDropdown;
    public InputField consoleInput;
    public GameObject debugGO;

    public bool _useFeedback = false;

    /// <summary>
    /// PlayerPrefs keys for each option. Vibration, adaptive triggers and boss shake use literal
    /// key strings inline instead.
    /// </summary>
    public const string prefsHorizontalViewSensitivity     = "Option_HorizontalViewSensitivity";
    public const string prefsVerticalViewSensitivity       = "Option_VerticalViewSensitivity";
    public const string prefsInvertCameraVertical          = "Option_InvertCameraVertical";
    public const string prefsInvertCameraHorizontal        = "Option_InvertCameraHorizontal";
    public const string prefsLockOnRequiresEnemies         = "Option_LockOnRequiresEnemies";
    public const string prefsCinematicSideOffset           = "Option_CinematicSideOffset";
    public const string prefsCameraShake                   = "Option_CameraShake";
    public const string prefsAutoHideHUD                   = "Option_AutoHideHUD";
    public const string prefsSoundVolume                   = "Option_SoundVolume";
    public const string prefsMusicVolume                   = "Option_MusicVolume";
    public const string prefsVibrationIntensity            = "Option_VibrationIntensity";
    public const string prefsCameraDistance                = "Option_CameraDistance";
    public const string prefsNoRapidTap                    = "Option_NoRapidTap";
    public const string prefsDockedHUD                     = "Option_DockedHUD";
    public const string prefsFloatingHUD                   = "Option_FloatingHUD";
    public const string prefsFont                          = "Option_Font";
    public const string prefsPostProcessPreset             = "Option_PostProcessPreset";
    public const string prefsLogitechLights                = "Option_LogitechLights";
    public const string prefsHasChangedHUD                 = "Option_HasChangedHUD";

    /// <summary>
    /// Defaults written by LoadDefaultOptionValues. Sensitivities and camera distance are stored in
    /// squared units while their sliders show the square root, so the default of 4 appears as 2 on
    /// the slider.
    /// </summary>
    public const float   viewSensitivity           = 4F;
    public const bool    invertCameraVertical      = false;
    public const bool    invertCameraHorizontal    = false;
    public const bool    lockOnRequiresEnemies     = true;
    public const bool    logitechLights            = true;
    public const bool    autoHideHUD               = true;
    public const bool    noRapidTap                = false;
    public const UIManager.HUDShowOption dockedHUD = UIManager.HUDShowOption.AutoHide;
    public const UIManager.HUDShowOption floatingHUD = UIManager.HUDShowOption.AutoHide;
    public const int defaultFont                   = 0;
    public const int defaultPostProcessPreset      = 5;

    public const float defaultVibration            = 0.5F;

    public const float audioVolume                 = 1F;
    public const float cameraDistance              = 1F;
    public const float cinematicSideOffset         = 1F;
    public const float cameraShake                 = 1F;

    /// <summary>
    /// Cached references filled lazily by GetCamera and GetSkyControl.
    /// </summary>
    public TPCamera.ThirdPersonCamera _thirdPersonCamera;
    public AzureSky_Controller _skycontrol;
    /// <summary>
    /// Written into the has-changed-HUD key each time options are loaded, on every load path.
    /// </summary>
    public bool autoChangedHUD;
    /// <summary>
    /// Lists kept by RegisterFontRefresh and UnregisterFontRefresh. They must be assigned before
    /// registering, because Add is called on them directly.
    /// </summary>
    public List<Text> _fontFreshText;
    public List<TextMesh> _fontFreshTextMesh;
    /// <summary>
    /// Set only by LockOnRequiresEnemiesToggle and read through LockOnRequiresEnemies. OnEnable
    /// configures the lock-on count from the saved key instead.
    /// </summary>
    public bool _lockOnRequiresEnemies;
    public GameObject _fontParentGameObject = null;

    /// <summary>
    /// Loads each saved option into its widget and applies it to the live system at the same time.
    /// An unassigned widget skips its option entirely. The camera instance is used without a null
    /// check, so it must exist whenever this window opens.
    /// </summary>
    public override void OnEnable () {
        base.OnEnable ();

        Canvas.ForceUpdateCanvases ();

        TPCamera.ThirdPersonCamera lCamera = GetCamera ();
        // The invert toggles mirror the camera's current state, not the stored keys.
        if (invertCameraVerticalToggle != null) invertCameraVerticalToggle.isOn = lCamera.invertVertical;
        if (invertCameraHorizontalToggle != null) invertCameraHorizontalToggle.isOn = lCamera.invertHorizontal;
        if (logitechLightsToggle != null) {
            // The lights setting is read twice with the same default: once for the toggle and once
            // for the lighting control.
            logitechLightsToggle.isOn = PlayerPrefs.GetInt(prefsLogitechLights, logitechLights ? 1 : 0) == 1;
            IRSControl.SetUsingMemoryColor(PlayerPrefs.GetInt(prefsLogitechLights, logitechLights ? 1 : 0) == 1);
        }
        if (lockOnRequiresEnemiesToggle != null) {
            lockOnRequiresEnemiesToggle.isOn = PlayerPrefs.GetInt (prefsLockOnRequiresEnemies, lockOnRequiresEnemies ? 1 : 0) == 1;
            // Maps the toggle to a minimum enemy count: on requires 1 enemy to lock on, off
            // requires 0.
            CameraLock.SetLockonMinimumRequiredEnemyCount ( lockOnRequiresEnemiesToggle.isOn ? 1 : 0 );
        }
        if (horizontalViewSensitivitySlider != null) {
            // Stored sensitivity is in squared slider units. A saved 9 shows as 3 on the slider,
            // and the camera receives the unsquared 9.
            horizontalViewSensitivitySlider.value = (float)(System.Math.Sqrt(PlayerPrefs.GetFloat(prefsHorizontalViewSensitivity, viewSensitivity)));
            lCamera.horizontalViewSensitivity = PlayerPrefs.GetFloat(prefsHorizontalViewSensitivity, viewSensitivity);
        }
        if (verticalViewSensitivitySlider != null) {
            verticalViewSensitivitySlider.value = (float)(System.Math.Sqrt(PlayerPrefs.GetFloat(prefsVerticalViewSensitivity, viewSensitivity)));
            lCamera.verticalViewSensitivity = PlayerPrefs.GetFloat(prefsVerticalViewSensitivity, viewSensitivity);
        }
        if (cinematicSideOffsetSlider != null) {
            cinematicSideOffsetSlider.value = PlayerPrefs.GetFloat(prefsCinematicSideOffset, cinematicSideOffset);
            // The offset is applied from the slider value just set, so it matches the stored key.
            lCamera.SetCinematicSideOffsetScale(cinematicSideOffsetSlider.value);
        }
        if (cameraShakeSlider != null) {
            float lValue = PlayerPrefs.GetFloat(prefsCameraShake, cameraShake);
            cameraShakeSlider.value = lValue;
            lCamera.shakeIntensityScale = lValue;
        }

        if (soundVolumeSlider != null) {
            float lVolume = PlayerPrefs.GetFloat(prefsSoundVolume, audioVolume);
            soundVolumeSlider.value = lVolume;
            AudioManager.Instance.SetMasterSoundVolume(lVolume);
        }

        if (musicVolumeSlider != null) {
            float lVolume = PlayerPrefs.GetFloat(prefsMusicVolume, audioVolume);
            musicVolumeSlider.value = lVolume;
            AudioManager.Instance.SetMasterMusicVolume(lVolume);
        }

        if (adaptiveTriggerToggle != null)
        {
            // LoadDefaultOptionValues writes no adaptive trigger default, so the 1 here turns them
            // on when the key is absent.
            AdaptiveTriggers.UseAdaptiveTriggers = PlayerPrefs.GetInt("Adaptive_Trigger_Toggle", 1) == 1;
            adaptiveTriggerToggle.isOn = AdaptiveTriggers.UseAdaptiveTriggers;
        }

        if (vibrationIntensitySlider != null) {
            // Vibration uses a literal key shared with ApplyOptionValues, LoadDefaultOptionValues
            // and both OptionSave paths.
            float lValue = PlayerPrefs.GetFloat("Vibration_Intensity", defaultVibration);
            vibrationIntensitySlider.value = lValue;
            GameManager.globalVibrationMultiplier = lValue;
        }

        if (cameraDistanceSlider != null) {
            float lValue = PlayerPrefs.GetFloat(prefsCameraDistance, cameraDistance);
            // Same square-root mapping as sensitivity, but without rounding: a stored 1.44 shows
            // as 1.2.
            cameraDistanceSlider.value = Mathf.Sqrt(lValue);
            lCamera.addGlobalDistanceMult(lValue);
        }

        // Applies the stored font to every text under this window, including inactive ones, before
        // the dropdowns are set.
        RefreshFonts ();
        if (postProcessPresetDropdown != null) {
            
            // Sets the stored preset index, then refreshes the caption to match it.
            postProcessPresetDropdown.value = PlayerPrefs.GetInt (prefsPostProcessPreset, defaultPostProcessPreset);
            postProcessPresetDropdown.RefreshShownValue();
        }

        if (dockedHUDDropdown != null) {
            // The stored int is cast straight to HUDShowOption and applied to the UIManager; the
            // dropdown index is then read back from it.
            UIManager.instance.DockedHUD = (UIManager.HUDShowOption)PlayerPrefs.GetInt (prefsDockedHUD, (int)dockedHUD);
            dockedHUDDropdown.value = (int)UIManager.instance.DockedHUD;
        }

        if (floatingHUDDropdown != null) {
            UIManager.instance.FloatingHUD = (UIManager.HUDShowOption)PlayerPrefs.GetInt (prefsFloatingHUD, (int)floatingHUD);
            floatingHUDDropdown.value = (int)UIManager.instance.FloatingHUD;
        }

        // Boss shake is read from the Options static, not from PlayerPrefs.
        if (bossShakeDropdown != null) bossShakeDropdown.value = (int)TalneRex.Data.Options.bossShakeIntensity;
    }

    /// <summary>
    /// Returns the cached sky controller, fetching the singleton while the cache is null. The
    /// result can still be null if no controller exists.
    /// </summary>
    public AzureSky_Controller GetSkyControl () {
        if (_skycontrol == null) {
            _skycontrol = AzureSky_Controller.instance;
        }
        return _skycontrol;
    }

    /// <summary>
    /// Returns the cached camera, fetching the singleton while the cache is null. The result can
    /// still be null if no instance exists.
    /// </summary>
    public TPCamera.ThirdPersonCamera GetCamera () {
        if (_thirdPersonCamera == null) {
            _thirdPersonCamera = TPCamera.ThirdPersonCamera.instance;
        }
        return _thirdPersonCamera;
    }

    /// <summary>
    /// Loads or migrates stored options once, hides a visible debug window, and shows the debug
    /// panel only when running in the editor. debugGO must be assigned.
    /// </summary>
    public void Start () {
        LoadOptionValues ();
        if (Application.isEditor)
            Debug.Log ("THIS IS EDITOR");
        if (GameGUI.Instance != null && GameGUI.Instance.sDebugVisible)
            GameGUI.Instance.ToggleDebugWindow ();

        debugGO.SetActive (Application.isEditor);
    }

    /// <summary>
    /// Chooses between filling missing defaults and forcing all defaults. A missing first-run key
    /// reads as 0, which marks a first run: the option version is set to 8 and all defaults are
    /// forced. Otherwise a stored version below 8 forces the defaults and then records 8; for
    /// example, a stored 7 resets every option. At 8 or above, only absent keys are filled.
    /// </summary>
    public void LoadOptionValues () {
        int version;

        // Written before any defaults, so every load refreshes this key from autoChangedHUD.
        PlayerPrefs.SetInt(prefsHasChangedHUD, autoChangedHUD ? 1 : 0);

        version = PlayerPrefs.GetInt ("IsFirstRun");
        if (version == 0) {
            PlayerPrefs.SetInt ("OptionVersion", 8);
            LoadDefaultOptionValues (true);
        } else {
            int loadVersion = PlayerPrefs.GetInt ("OptionVersion");
            bool forceDefault = false;
            if (loadVersion < 8)
        {
            forceDefault = true;
        }
            LoadDefaultOptionValues (forceDefault);
            if (forceDefault == true) {
                PlayerPrefs.SetInt ("OptionVersion", 8);
                // Saved here as well, so the new version number is persisted alongside the forced
                // defaults.
                PlayerPrefs.Save ();
            }
        }
    }

    // Writes each option's default where it is not set yet, or everywhere when forced.
    public void LoadDefaultOptionValues (bool inForce = false) {
        DefaultFloat (prefsHorizontalViewSensitivity, viewSensitivity, inForce);
        DefaultFloat (prefsVerticalViewSensitivity, viewSensitivity, inForce);
        DefaultFloat (prefsCameraDistance, cameraDistance, inForce);
        DefaultInt (prefsInvertCameraVertical, invertCameraVertical ? 1 : 0, inForce);
        DefaultInt (prefsInvertCameraHorizontal, invertCameraHorizontal ? 1 : 0, inForce);
        DefaultInt (prefsLockOnRequiresEnemies, lockOnRequiresEnemies ? 1 : 0, inForce);
        DefaultFloat (prefsCinematicSideOffset, cinematicSideOffset, inForce);
        DefaultFloat (prefsCameraShake, cameraShake, inForce);
        DefaultFloat (prefsSoundVolume, audioVolume, inForce);
        DefaultFloat (prefsMusicVolume, audioVolume, inForce);
        DefaultFloat ("Vibration_Intensity", defaultVibration, inForce);
        DefaultInt (prefsNoRapidTap, noRapidTap ? 1 : 0, inForce);
        DefaultInt (prefsDockedHUD, (int)dockedHUD, inForce);
        DefaultInt (prefsFloatingHUD, (int)floatingHUD, inForce);
        DefaultInt (prefsAutoHideHUD, autoHideHUD ? 1 : 0, inForce);
        DefaultInt (prefsFont, defaultFont, inForce);
        DefaultInt (prefsPostProcessPreset, defaultPostProcessPreset, inForce);
        DefaultInt (prefsLogitechLights, logitechLights ? 1 : 0, inForce);
        // Refreshes the static mirror from the key, which is now guaranteed to exist.
        NoRapidTap = PlayerPrefs.GetInt (prefsNoRapidTap) == 1;
        // Marks that defaults have run, so later loads take the version-check branch.
        PlayerPrefs.SetInt ("IsFirstRun", 1);
        PlayerPrefs.Save ();
    }

    /// <summary>
    /// Writes inValue only when forced or when the key is absent, so a stored value, even 0, is
    /// kept unless forced.
    /// </summary>
    public void DefaultFloat (string inKey, float inValue, bool inForce) {
        if (inForce || !PlayerPrefs.HasKey (inKey))
            PlayerPrefs.SetFloat (inKey, inValue);
    }

    public void DefaultInt (string inKey, int inValue, bool inForce) {
        if (inForce || !PlayerPrefs.HasKey (inKey))
            PlayerPrefs.SetInt (inKey, inValue);
    }

    /// <summary>
    /// Writes every widget's state to PlayerPrefs, then reloads through LoadOptionValues. At the
    /// current version that reload only fills absent keys and refreshes NoRapidTap. Every widget
    /// except the lights toggle is used without a null check and must be assigned.
    /// </summary>
    public void ApplyOptionValues () {
        // Squares the slider back into stored units and rounds: a slider value of 2.3 gives 5.29,
        // which is saved as 5.
        PlayerPrefs.SetFloat (prefsHorizontalViewSensitivity, (float)System.Math.Round((double)(horizontalViewSensitivitySlider.value * horizontalViewSensitivitySlider.value)));
        PlayerPrefs.SetFloat (prefsVerticalViewSensitivity, (float)System.Math.Round((double)(verticalViewSensitivitySlider.value * verticalViewSensitivitySlider.value)));
        // Camera distance is squared without rounding: 1.2 saves as 1.44.
        PlayerPrefs.SetFloat(prefsCameraDistance, cameraDistanceSlider.value * cameraDistanceSlider.value);
        PlayerPrefs.SetInt (prefsInvertCameraVertical,   invertCameraVerticalToggle.isOn ? 1 : 0);
        PlayerPrefs.SetInt (prefsInvertCameraHorizontal, invertCameraHorizontalToggle.isOn ? 1 : 0);
        PlayerPrefs.SetInt (prefsLockOnRequiresEnemies, lockOnRequiresEnemiesToggle.isOn ? 1 : 0);
        PlayerPrefs.SetFloat (prefsCinematicSideOffset, cinematicSideOffsetSlider.value);
        PlayerPrefs.SetFloat (prefsCameraShake, cameraShakeSlider.value);
        PlayerPrefs.SetFloat (prefsSoundVolume, soundVolumeSlider.value);
        PlayerPrefs.SetFloat (prefsMusicVolume, musicVolumeSlider.value);
        PlayerPrefs.SetFloat ("Vibration_Intensity", vibrationIntensitySlider.value);
        PlayerPrefs.SetInt("Adaptive_Trigger_Toggle", adaptiveTriggerToggle.isOn ? 1 : 0);
        if (logitechLightsToggle != null) PlayerPrefs.SetInt (prefsLogitechLights, logitechLightsToggle.isOn ? 1 : 0);

        PlayerPrefs.SetInt (prefsPostProcessPreset, postProcessPresetDropdown.value);

        // HUD choices are taken from UIManager, which the dropdown handlers update, not from the
        // dropdown widgets.
        PlayerPrefs.SetInt (prefsDockedHUD, (int)UIManager.instance.DockedHUD);
        PlayerPrefs.SetInt (prefsFloatingHUD, (int)UIManager.instance.FloatingHUD);
        PlayerPrefs.SetInt (prefsFont, fontDropdown.value);
        // NoRapidTap has no widget here; its current static value is saved.
        PlayerPrefs.SetInt (prefsNoRapidTap, NoRapidTap ? 1 : 0);

        PlayerPrefs.SetInt("Option_BossShakeIntensity", bossShakeDropdown.value);

        LoadOptionValues ();
    }

    /// <summary>
    /// Imports an OptionSave into PlayerPrefs, or, given null, fills only the missing defaults. A
    /// non-null save overwrites each listed key and then runs the parameterless LoadOptionValues.
    /// If the first-run key is absent or the stored version is below 8, that call forces defaults
    /// over the imported values. The misc flags below run on both branches.
    /// </summary>
    public void LoadOptionValues (OptionSave inOptionSave) {
        if (inOptionSave == null) {
            PlayerPrefs.SetInt (prefsHasChangedHUD, autoChangedHUD ? 1 : 0);

            LoadDefaultOptionValues ();
        } else {
            // The save stores flags as ints; only exactly 1 turns this option on.
            NoRapidTap = inOptionSave.noRapidTap == 1;
            PlayerPrefs.SetInt (prefsNoRapidTap, NoRapidTap ? 1 : 0);

            PlayerPrefs.SetFloat (prefsHorizontalViewSensitivity, inOptionSave.horizontalViewSensitivity);
            PlayerPrefs.SetFloat (prefsVerticalViewSensitivity, inOptionSave.verticalViewSensitivity);
            PlayerPrefs.SetFloat(prefsCameraDistance, inOptionSave.cameraDistance);
            PlayerPrefs.SetInt (prefsInvertCameraVertical,   inOptionSave.invertCameraVertical);
            PlayerPrefs.SetInt (prefsInvertCameraHorizontal, inOptionSave.invertCameraHorizontal);
            PlayerPrefs.SetInt (prefsLockOnRequiresEnemies, inOptionSave.lockOnRequiresEnemies);

            // The has-changed-HUD key comes from autoChangedHUD, not from the save.
            PlayerPrefs.SetInt(prefsHasChangedHUD, autoChangedHUD ? 1 : 0);
            PlayerPrefs.SetInt (prefsDockedHUD, inOptionSave.dockedHUD);
            PlayerPrefs.SetInt (prefsFloatingHUD, inOptionSave.floatingHUD);
            PlayerPrefs.SetFloat (prefsCinematicSideOffset, inOptionSave.cinematicSideOffset);
            PlayerPrefs.SetFloat (prefsCameraShake, inOptionSave.cameraShakeScale);
            PlayerPrefs.SetFloat (prefsSoundVolume, inOptionSave.soundVolume);
            PlayerPrefs.SetFloat (prefsMusicVolume, inOptionSave.musicVolume);
            PlayerPrefs.SetFloat ("Vibration_Intensity", inOptionSave.vibrationIntensity);
            PlayerPrefs.SetInt ("Adaptive_Trigger_Toggle", inOptionSave.adaptiveTriggerToggle);
            PlayerPrefs.SetInt (prefsFont, inOptionSave.fontID);
            // Also restores the stat page position, which this class reads and writes only through
            // OptionSave.
            PlayerPrefs.SetInt ("Stat_Page",  inOptionSave.statPagePos);
            PlayerPrefs.SetInt (prefsPostProcessPreset, inOptionSave.ppPreset);
            PlayerPrefs.SetInt (prefsLogitechLights, inOptionSave.logitechLightLevels);
            PlayerPrefs.SetInt("Option_BossShakeIntensity", inOptionSave.bossShakeIntensity);

            LoadOptionValues ();
        }

        #region Misc Option Flags
        // Grants the cameo hat unlock when its flag key is 1; an absent key defaults to 0.
        if (PlayerPrefs.GetInt ("Mario_Cameo", 0) == 1) {
            ItemGetPanel.AddItem ((int)CustomizeUnlocks.MapID.CameoMarioHat, true);
        }

        // Looks up the UI root by name. If it or its UIManager is missing, dev features are left
        // as they are.
        GameObject uiManagerGO = GameObject.Find ("_UI");
        if (uiManagerGO != null) {
            UIManager lManager = uiManagerGO.GetComponent<UIManager> ();
            if (lManager != null) {
                lManager.EnableDevFeatures (PlayerPrefs.GetInt ("Option_DevOptions", 0) == 1);
            }
        }
        #endregion
    }

    /// <summary>
    /// Persists quality settings every time the window is disabled.
    /// </summary>
    public override void OnDisable () {
        base.OnDisable ();
        SaveQualitySettings ();
    }

    /// <summary>
    /// Stores the quality level, the fixed-DPI resolution scale and, when a camera exists, its
    /// outline and corrosion flags. It then flushes PlayerPrefs to disk.
    /// </summary>
    public void SaveQualitySettings()
    {
        PlayerPrefs.SetInt("Quality_Setting", QualitySettings.GetQualityLevel());
        PlayerPrefs.SetFloat("Quality_Render_Scale", QualitySettings.resolutionScalingFixedDPIFactor);
        if (GetCamera () != null) {
            PlayerPrefs.SetInt ("Quality_Outline", GetCamera().outlineOutside ? 1 : 0);

            PlayerPrefs.SetInt ("Quality_Corrosion", GetCamera().corrosionEnabled ? 1 : 0);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reverses the import path by copying stored options into ioSave, which must be non-null. Keys
    /// read without a default yield 0 when absent, while adaptive triggers default to 1 and the
    /// font to defaultFont. It also records the language, has-changed-HUD and auto-hide-HUD keys,
    /// which the import path does not read back from the save.
    /// </summary>
    public void SaveForFeedback (OptionSave ioSave) {
        ioSave.languageID = PlayerPrefs.GetInt ("Language_Id", 0);
        ioSave.noRapidTap = PlayerPrefs.GetInt (prefsNoRapidTap, 0);
        ioSave.horizontalViewSensitivity = PlayerPrefs.GetFloat (prefsHorizontalViewSensitivity);
        ioSave.verticalViewSensitivity = PlayerPrefs.GetFloat (prefsVerticalViewSensitivity);
        ioSave.cameraDistance = PlayerPrefs.GetFloat (prefsCameraDistance);
        ioSave.invertCameraVertical = PlayerPrefs.GetInt (prefsInvertCameraVertical);
        ioSave.invertCameraHorizontal = PlayerPrefs.GetInt (prefsInvertCameraHorizontal);
        ioSave.lockOnRequiresEnemies = PlayerPrefs.GetInt (prefsLockOnRequiresEnemies);

        ioSave.hasChangedHUD = PlayerPrefs.GetInt (prefsHasChangedHUD, 0);
        ioSave.dockedHUD = PlayerPrefs.GetInt (prefsDockedHUD);
        ioSave.floatingHUD = PlayerPrefs.GetInt (prefsFloatingHUD);
        ioSave.autoHideHUD = PlayerPrefs.GetInt (prefsAutoHideHUD);
        ioSave.cinematicSideOffset = PlayerPrefs.GetFloat (prefsCinematicSideOffset);
        ioSave.cameraShakeScale = PlayerPrefs.GetFloat (prefsCameraShake);
        ioSave.soundVolume = PlayerPrefs.GetFloat (prefsSoundVolume);
        ioSave.musicVolume = PlayerPrefs.GetFloat (prefsMusicVolume);
        ioSave.vibrationIntensity = PlayerPrefs.GetFloat ("Vibration_Intensity");
        ioSave.adaptiveTriggerToggle = PlayerPrefs.GetInt("Adaptive_Trigger_Toggle", 1);
        ioSave.fontID = PlayerPrefs.GetInt(prefsFont, defaultFont);
        ioSave.statPagePos = PlayerPrefs.GetInt ("Stat_Page");
        ioSave.ppPreset = PlayerPrefs.GetInt (prefsPostProcessPreset);
        ioSave.logitechLightLevels = PlayerPrefs.GetInt(prefsLogitechLights);
        ioSave.bossShakeIntensity = PlayerPrefs.GetInt("Option_BossShakeIntensity");
    }

    /// <summary>
    /// Forces every option key back to its default. The quality keys written by SaveQualitySettings
    /// are not touched, and the widgets keep their values until OnEnable next reads the keys.
    /// </summary>
    public void ResetToDefaultQuality()
    {
        LoadDefaultOptionValues(true);
    }

    /// <summary>
    /// Passes the typed command to the console, then clears the field for the next entry.
    /// </summary>
    public void ConsoleInput () {
        CommandConsole.Interpret (consoleInput.text);
        consoleInput.text = "";
    }

    /// <summary>
    /// Applies the preset live; only ApplyOptionValues saves it.
    /// </summary>
    public void PostProcessPresetChanged(int inIndex) {
        TPCamera.ThirdPersonCamera.instance.SetPostProcessPreset (inIndex);
    }

    /// <summary>
    /// Sets each PullswitchPiece on objects tagged GrandPrix, MiniDrift or RaceGate to 0.999.
    /// Tagged objects without that component are skipped.
    /// </summary>
    public void FinishAllPullSwitches()
    {
        GameObject[] targets = GameObject.FindGameObjectsWithTag ("GrandPrix");
        for (int i = 0; i < targets.Length; i++) {
            PullswitchPiece pullswitch = targets [i].GetComponent<PullswitchPiece> ();
            if (pullswitch != null) {
                
                pullswitch.SetValue(0.999f);
            }
        }
        targets = GameObject.FindGameObjectsWithTag ("MiniDrift");
        for (int i = 0; i < targets.Length; i++) {
            PullswitchPiece pullswitch = targets [i].GetComponent<PullswitchPiece> ();
            if (pullswitch != null) {

                pullswitch.SetValue(0.999f);
            }
        }
        targets = GameObject.FindGameObjectsWithTag ("RaceGate");
        for (int i = 0; i < targets.Length; i++) {
            PullswitchPiece pullswitch = targets [i].GetComponent<PullswitchPiece> ();
            if (pullswitch != null) {

                pullswitch.SetValue(0.999f);
            }
        }       
    }

    //Teleport the player avatar to the given location.
    public void TeleportToLocation(int inLocation)
    {
        if (Main.sPlayerAvatar != null) {
            Main.sPlayerAvatar.TeleportToLocation (inLocation);
        }
    }

    public void FreeCamToggle()
    {
        TPCamera.ThirdPersonCamera.instance.CycleDebugCamera();
    }

    public void SetPlayerExhaustion(float inAmount)
    {
        ExhaustionSystem.instance.amount = inAmount;
        ExhaustionSystem.instance.frameDelta = 1;
    }

    /// <summary>
    /// Unlike the cold and exhaustion setters, this also zeroes outsideHungerMult.
    /// </summary>
    public void SetPlayerHunger(float inAmount)
    {
        HungerSystem.instance.amount = inAmount;
        HungerSystem.instance.frameDelta = 1;
        HungerSystem.instance.outsideHungerMult = 0;
    }

    public void SetPlayerCold(float inAmount)
    {
        TemperatureSystem.instance.amount = inAmount;
        TemperatureSystem.instance.frameDelta = 1;
    }

    /// <summary>
    /// Flips global invincibility on each call.
    /// </summary>
    public void GodMode()
    {
        GameManager.globalInvincible = !GameManager.globalInvincible;
    }

    /// <summary>
    /// Turns off both blur effects and the outline, and resets the global distance multiplier to 1.
    /// </summary>
    public void SetVideoRecordingMode()
    {
        TPCamera.ThirdPersonCamera.instance.GenChaosBlur.enable = false;
        TPCamera.ThirdPersonCamera.instance.GenChaosBlur2.enable = false;
        GameManager.globalDistanceMult = 1f;
        TPCamera.ThirdPersonCamera.instance.outlineOutside = false;
    }

    /// <summary>
    /// Flips invincibility and sets HealthSystem.doNotCollectPickups and DebugHelper.logToScreen to
    /// the new value. Cold, hunger and exhaustion are zeroed either way. The stat sliders and texts
    /// are shown only while invincible, and cinematic mode and outlines are turned off.
    /// </summary>
    public void SetSuperGodMode()
    {
        GameManager.globalInvincible = !GameManager.globalInvincible;
        HealthSystem.doNotCollectPickups = GameManager.globalInvincible;
        HandyLib.Visual.DebugHelper.logToScreen = GameManager.globalInvincible;

        SetPlayerCold (0f);
        SetPlayerHunger (0f);
        SetPlayerExhaustion (0f);

        GameGUI.Instance.temperatureSlider.gameObject.SetActive (GameManager.globalInvincible);
        GameGUI.Instance.hungerSlider.gameObject.SetActive (GameManager.globalInvincible);
        GameGUI.Instance.exhaustionSlider.gameObject.SetActive (GameManager.globalInvincible);
        GameGUI.Instance.temperatureText.gameObject.SetActive (GameManager.globalInvincible);
        GameGUI.Instance.hungerText.gameObject.SetActive (GameManager.globalInvincible);
        GameGUI.Instance.exhaustionText.gameObject.SetActive (GameManager.globalInvincible);
        GameGUI.Instance.healthText.gameObject.SetActive (GameManager.globalInvincible);
        GameGUI.Instance.healthFill.gameObject.SetActive (GameManager.globalInvincible);
        GameGUI.Instance.baseHealthFill.gameObject.SetActive (GameManager.globalInvincible);
        GameGUI.Instance.AttackPower.gameObject.SetActive (GameManager.globalInvincible);
        GameGUI.Instance.rpmNumber.gameObject.SetActive (GameManager.globalInvincible);
        GameGUI.Instance.rpmText.gameObject.SetActive (GameManager.globalInvincible);

        TPCamera.ThirdPersonCamera.SetCinematicMode (false);
        TPCamera.ThirdPersonCamera.instance.outlineOutside = false;
    }
    public void ToggleHUD () {
        UIManager.instance.VisualizeHUD ();
    }
    /// <summary>
    /// Truncates the slider value to a whole number, so 13.7 becomes 13. Does nothing when there is
    /// no sky controller.
    /// </summary>
    public void TimeOfDay () {
        AzureSky_Controller lSky = GetSkyControl ();
        if (lSky != null) {
            lSky.SetTOD ((int)timeOfDaySlider.value);
        }
    }
    /// <summary>
    /// This live handler calls SetOptionCinematicSideOffsetScale, whereas OnEnable calls
    /// SetCinematicSideOffsetScale.
    /// </summary>
    public void CinematicSideOffset () {
        TPCamera.ThirdPersonCamera lCamera = GetCamera ();
        if (lCamera != null) {
            lCamera.SetOptionCinematicSideOffsetScale (cinematicSideOffsetSlider.value);
        }
    }
    /// <summary>
    /// Live handler that squares the slider and truncates with the int cast. For example, 2.95
    /// gives 8.7025 and applies 8, while ApplyOptionValues rounds the same value to 9 when saving.
    /// </summary>
    public void VerticalViewSensitivity () {
        TPCamera.ThirdPersonCamera lCamera = GetCamera ();
        if (lCamera != null) {
            lCamera.verticalViewSensitivity = (int)(verticalViewSensitivitySlider.value * verticalViewSensitivitySlider.value);
        }
    }
    public void HorizontalViewSensitivity () {
        TPCamera.ThirdPersonCamera lCamera = GetCamera ();
        if (lCamera != null) {
            lCamera.horizontalViewSensitivity = (int)(horizontalViewSensitivitySlider.value * horizontalViewSensitivitySlider.value);
        }
    }

    /// <summary>
    /// Applied directly; the slider already holds the stored unit, so no squaring is needed.
    /// </summary>
    public void CameraShakeScale () {
        TPCamera.ThirdPersonCamera lCamera = GetCamera ();
        if (lCamera != null) {
            lCamera.shakeIntensityScale = cameraShakeSlider.value;
        }
    }

    /// <summary>
    /// Volume changes apply live and are saved only by ApplyOptionValues.
    /// </summary>
    public void SoundVolume () {
        AudioManager.Instance.SetMasterSoundVolume(soundVolumeSlider.value);
    }
    public void MusicVolume () {
        AudioManager.Instance.SetMasterMusicVolume(musicVolumeSlider.value);
    }

    /// <summary>
    /// Sets the global vibration multiplier, then plays a short test rumble if a controller is
    /// attached. With no controller attached, the state is null and nothing plays.
    /// </summary>
    public void VibrationIntensity (float inIntensity)
    {
        GameManager.globalVibrationMultiplier = inIntensity;
        GamepadState joypadState = TalneRex.Controllers.ControllerManager.GetController().controllerAttached ? TalneRex.Controllers.ControllerManager.gamepadState : null;
        if (joypadState != null) {
            
                joypadState.JoyRumble(0f, 0.25f);

        }
    }

    /// <summary>
    /// Applies live only; ApplyOptionValues saves it under the adaptive trigger key.
    /// </summary>
    public void AdaptiveTriggerToggle (bool inToggle)
    {
        AdaptiveTriggers.UseAdaptiveTriggers = inToggle;
    }

    /// <summary>
    /// Applies the squared slider value, matching how ApplyOptionValues stores camera distance.
    /// </summary>
    public void CameraDistance()
    {
        TPCamera.ThirdPersonCamera lCamera = GetCamera();
        if (lCamera != null)
        {
            lCamera.addGlobalDistanceMult(cameraDistanceSlider.value * cameraDistanceSlider.value);
        }
    }

    public void FPSToggle(bool inToggle) {
        TPCamera.ThirdPersonCamera.SetFPSMode(inToggle);
    }

    public void TutorialAssistToggle(bool inToggle) {
        UserMessagePanel.SetTutorialAssistActive(inToggle);
    }

    /// <summary>
    /// The result of GetCamera is used without a null check, so a camera must exist.
    /// </summary>
    public void InvertCameraVerticalToggle(bool inToggle) {
        GetCamera().invertVertical = inToggle;
    }

    public void InvertCameraHorizontalToggle(bool inToggle) {
        GetCamera().invertHorizontal = inToggle;
    }

    /// <summary>
    /// Stores the choice only in the field; OnEnable sets the lock-on count from the saved key.
    /// </summary>
    public void LockOnRequiresEnemiesToggle (bool inToggle) {
        _lockOnRequiresEnemies = inToggle;
    }

    public bool    LockOnRequiresEnemies      => _lockOnRequiresEnemies;

    /// <summary>
    /// Applies the lights setting live; ApplyOptionValues saves it when the toggle is assigned.
    /// </summary>
    public void LogitechLights (bool inToggle) {
        IRSControl.SetUsingMemoryColor(inToggle);
    }

    /// <summary>
    /// Adds without checking for duplicates; each unregister call removes only one occurrence.
    /// </summary>
    public void RegisterFontRefresh(Text inText) {
        _fontFreshText.Add (inText);
    }

    public void UnregisterFontRefresh(Text inText) {
        if (_fontFreshText.Contains(inText))
            _fontFreshText.Remove (inText);
    }

    public void RegisterFontRefresh(TextMesh inText) {
        _fontFreshTextMesh.Add (inText);
    }

    public void UnregisterFontRefresh(TextMesh inText) {
        if (_fontFreshTextMesh.Contains (inText))
            _fontFreshTextMesh.Remove (inText);
    }

    /// <summary>
    /// Switches a Text to the chosen font, defaulting to the stored font index, and adjusts its
    /// size by the difference between the two fonts' deltas so the base size is kept. For example,
    /// size 20 in a font with delta 2, switched to a font with delta -1, becomes 20 + (-1 - 2) =
    /// 17. Texts already in the target font are untouched, so repeated refreshes do not accumulate.
    /// Ignored texts get the new font but keep their size.
    /// </summary>
    public void RefreshFont(Text inText, FontSetup inFontSetup = null) {
        if (inFontSetup == null) {
            inFontSetup = fonts [PlayerPrefs.GetInt (prefsFont, defaultFont)];
        }

        if (inText.font != inFontSetup.font) {
            int lOldDelta = SizeDeltaOf (inText.font);
            inText.font = inFontSetup.font;
            if (!IsIgnoreText(inText))
                inText.fontSize += inFontSetup.sizeDelta - lOldDelta;
        }
    }

    /// <summary>
    /// Same swap for TextMesh, but with no ignore list.
    /// </summary>
    public void RefreshFont(TextMesh inTextMesh, FontSetup inFontSetup = null) {
        if (inFontSetup == null) {
            inFontSetup = fonts [PlayerPrefs.GetInt (prefsFont, defaultFont)];
        }

        if (inTextMesh.font != inFontSetup.font) {
            int lOldDelta = SizeDeltaOf (inTextMesh.font);
            inTextMesh.font = inFontSetup.font;
            inTextMesh.fontSize += inFontSetup.sizeDelta - lOldDelta;
        }
    }

    /// <summary>
    /// Looks up a font's size delta. A font not in fonts counts as 0, so switching away from it
    /// applies the full new delta.
    /// </summary>
    private int SizeDeltaOf (Font inFont) {
        for (int i = 0; i < fonts.Length; i++) {
            if (fonts [i].font == inFont)
                return fonts [i].sizeDelta;
        }
        return 0;
    }

    /// <summary>
    /// Seven UIManager texts keep their authored size when the font changes. UIManager.instance
    /// must exist.
    /// </summary>
    public bool IsIgnoreText(Text inText) {
        if (inText == UIManager.instance.fontButtonText)
            return true;
        if (inText == UIManager.instance.fontClassicUIText)
            return true;
        if (inText == UIManager.instance.dockedHUDButtonText)
            return true;
        if (inText == UIManager.instance.floatingHUDButtonText)
            return true;
        if (inText == UIManager.instance.tutorialAssistText)
            return true;
        if (inText == UIManager.instance.fontText)
            return true;
        if (inText == UIManager.instance.optionResetToDefaultText)
            return true;

        return false;
    }

    /// <summary>
    /// Applies the stored font to each Text and TextMesh under the given object, including inactive
    /// ones, defaulting to this window's own object. The font setup is looked up once and passed to
    /// each call.
    /// </summary>
    public void RefreshFonts(GameObject inFontParentGameObject = null) {
        if (inFontParentGameObject == null) {
            inFontParentGameObject = gameObject;
        }

        Text[] lTexts = inFontParentGameObject.GetComponentsInChildren<Text> (true);
        FontSetup lFontSetup = fonts [PlayerPrefs.GetInt (prefsFont, defaultFont)];
        for (int i = 0; i < lTexts.Length; i++) {
            RefreshFont (lTexts [i], lFontSetup);
        }

        TextMesh[] lTextMeshes = inFontParentGameObject.GetComponentsInChildren<TextMesh> (true);
        for (int i = 0; i < lTextMeshes.Length; i++) {
            RefreshFont (lTextMeshes [i], lFontSetup);
        }
    }

    /// <summary>
    /// Saves the index immediately, unlike most options, then refreshes this window's texts.
    /// </summary>
    public void FontOnChanged(int inIndex) {
        PlayerPrefs.SetInt (prefsFont, inIndex);

        RefreshFonts ();
    }

    /// <summary>
    /// The dropdown index is cast directly to HUDShowOption, so the dropdown order must match the
    /// enum.
    /// </summary>
    public void DockedHUDOnChanged(int inIndex) {
        UIManager.instance.DockedHUD = (UIManager.HUDShowOption)(inIndex);
    }

    public void FloatingHUDOnChanged(int inIndex) {
        UIManager.instance.FloatingHUD = (UIManager.HUDShowOption)(inIndex);
    }

    /// <summary>
    /// Stores the choice and sets the camera effect and vibration multipliers. Off zeroes all
    /// three, reduced sets the two boss multipliers to 0.5, and full sets them to 1. Both non-off
    /// cases restore the player's vibration from the stored key, defaulting to 0.5. An index
    /// outside the enum is stored but changes no multiplier.
    /// </summary>
    public void BossShakeOnChanged (int inIndex) {
        TalneRex.Data.Options.bossShakeIntensity = (TalneRex.Data.Options.BossShakeIntensity)inIndex;

        switch (((TalneRex.Data.Options.BossShakeIntensity)inIndex)) {
        case TalneRex.Data.Options.BossShakeIntensity.off:
            GameManager.globalCameraFXMult = 0f;
            GameManager.Instance.sGlobalVibrationMult = 0f;
            GameManager.globalVibrationMultiplier = 0f;
            break;
        case TalneRex.Data.Options.BossShakeIntensity.reduced:
            GameManager.globalCameraFXMult = 0.5f;
            GameManager.Instance.sGlobalVibrationMult = 0.5f;
            GameManager.globalVibrationMultiplier = PlayerPrefs.GetFloat("Vibration_Intensity", defaultVibration);
            break;
        case TalneRex.Data.Options.BossShakeIntensity.full:
            GameManager.globalCameraFXMult = 1f;
            GameManager.Instance.sGlobalVibrationMult = 1f;
            GameManager.globalVibrationMultiplier = PlayerPrefs.GetFloat("Vibration_Intensity", defaultVibration);
            break;
        }
    }

    /// <summary>
    /// Passes the typed ID text and the selected spawn type index to Main.SpawnEnemyAtTargets.
    /// </summary>
    public void Spawn () {
        Main.SpawnEnemyAtTargets (spawnByID.text, true, spawnTypeDropdown.value);
    }

    /// <summary>
    /// Counterpart to FinishAllPullSwitches: calls ResetForGrandPrix on each PullswitchPiece under
    /// the same three tags.
    /// </summary>
    public void ResetAllPullSwitches()
    {
        GameObject[] targets = GameObject.FindGameObjectsWithTag("GrandPrix");
        for (int i = 0; i < targets.Length; i++)
        {
            PullswitchPiece pullswitch = targets[i].GetComponent<PullswitchPiece>();
            if (pullswitch != null)
            {

                pullswitch.ResetForGrandPrix();
            }
        }
        targets = GameObject.FindGameObjectsWithTag("MiniDrift");
        for (int i = 0; i < targets.Length; i++)
        {
            PullswitchPiece pullswitch = targets[i].GetComponent<PullswitchPiece>();
            if (pullswitch != null)
            {

                pullswitch.ResetForGrandPrix();
            }
        }
        targets = GameObject.FindGameObjectsWithTag("RaceGate");
        for (int i = 0; i < targets.Length; i++)
        {
            PullswitchPiece pullswitch = targets[i].GetComponent<PullswitchPiece>();
            if (pullswitch != null)
            {

                pullswitch.ResetForGrandPrix();
            }
        }
    }

    /// <summary>
    /// Caps the intensity at 1 before applying, so 1.5 becomes 1; lower values pass through
    /// unchanged.
    /// </summary>
    public void WeatherIntensity (float inIntensity) {
        if (AzureSky_Controller.instance != null) {
            AzureSky_Controller.instance.SetWeatherIntensity (System.Math.Min(1F, inIntensity), false, false);
        }
    }
    public void WindDirection (float inRotation) {
        if (AzureSky_Controller.instance != null) {
            AzureSky_Controller.instance.SetWindDirection (inRotation);
        }
    }
    public void WindIntensity (float inIntensity) {
        if (AzureSky_Controller.instance != null) {
            AzureSky_Controller.instance.SetWindIntensity (inIntensity);
        }
    }
    /// <summary>
    /// Sets a static value shared by all PullswitchPiece instances.
    /// </summary>
    public void PullswitchDistance (float inDistance) {
        PullswitchPiece.pullswitchDistance = inDistance;
    }
    /// <summary>
    /// Calls ToggleParticleField on each active ParticleAttractor in the loaded scenes.
    /// </summary>
    public void DisablePAParticleFields () {
        ParticleAttractor[] attractors = GameObject.FindObjectsOfType<ParticleAttractor> ();
        for (int i = 0; i < attractors.Length; i++) {
            attractors [i].ToggleParticleField ();
        }
    }
    /// <summary>
    /// Sends the recover event, with no argument, to the first object tagged Player.
    /// </summary>
    public void RespawnEvent () {
        Main.SendEvent (GameObject.FindGameObjectWithTag ("Player"), "OnRecover", null);
    }
}

/*
 * Holds the scene's weather state as a singleton and turns a discrete weather level into a
 * normalized intensity. Sound, vibration, fog and particles follow that intensity. The nested
 * Level class carries the level state: ProcessWeatherIntensityTransition advances it each call
 * through weighted random picks and then a gradual transition, and SetWeatherOverride forces it
 * from a stack of override indices. Start restores the Level fields from the autosave dictionary,
 * and OnDisable (plus OnDestroy in the editor) writes them back under the same keys, shifting the
 * countdown by the TimeManager timer in opposite directions. Cloth, dynamic bone, animator and
 * sound components join shared lists through the Register and Unregister pairs, and the
 * WeatherActive setter switches sounds, fog rings, cloth accelerations and particle counts on or
 * off together.
 */
using System.Collections.Generic;
using UnityEngine;
using TalneRex.Manager;
using PathologicalGames;
using TalneRex.Data;
using System;
using DarkTonic.MasterAudio;
using UnityEngine.Rendering.PostProcessing;
using UnityStandardAssets.ImageEffects;
using System.Runtime.CompilerServices;
public partial class WeatherManager : MonoBehaviour { public const int BaseLevel = -1;
    /// <summary>
    /// Singleton reference assigned in Awake, so the instance that woke most recently wins; Inst
    /// and Available read it.
    /// </summary>
    public static WeatherManager inst;

    /// <summary>
    /// When true, ProcessWeatherIntensityTransition skips the Level logic and takes intensity from
    /// weatherOverride instead.
    /// </summary>
    public bool overrideWeather = false;
    [Header("Weather Override: Calm(0) - Blizzard(100)")]
    [Range(0, 100f)] public float weatherOverride = 0f;
    /// <summary>
    /// Normalized intensity: the Level index divided by weatherSettings.Length - 1. With five
    /// settings, index 3 gives 0.75 and index -1 gives -0.25.
    /// </summary>
    public float _weatherIntensity = 0f;


    [System.Serializable]
    public class WeatherSetting : LevelSetting
    {
        [Range(0f, 1f)] public float weatherIntensity = 0f;
    }

    [Header("Fog Settings")]
    public AnimationCurve fogEndClamp = null;
    public float farFogRingFogEndDistance = 300f;
    public float mediumFogRingFogEndDistance = 300f;
    public float closeFogRingFogEndDistance = 300f;
    public float waterfogEnd = 0f;
    public AnimationCurve fogMaskIntensity;

    public bool overrideFogMask = false;
    public float fogMaskOverrideValue = 0f;
    public float fogMaskOverrideTime = 0f;
    public float _curFogMaskOverrideTime;

    public AnimationCurve lightIntensityClamp = null;
    public AnimationCurve ambientLightIntensityClamp = null;
    public AnimationCurve sunShaftsIntensityWeatherMultiplier = null;
    public AnimationCurve sunShaftIntensityByTimeOfDay = null;
    public AnimationCurve sunIntensity;

    [Header("Wind Settings")]
    public bool overrideWind = false;
    [Range(0f, 1f)] public float overrideWindIntensity = 0;
    [Range(0f, 360f)] public float windYRotation = 0f;
    [Tooltip("How long in seconds until the wind changes randomly to a different direction")] public float windUpdateInterval = 60; //How long between changes of wind direction (in seconds)
    public float windUpdateIntervalMax = 180; //How long between changes of wind direction (in seconds)
    public float windChangeLerpSpeed = 0.1f;
    [Tooltip("The amount of wind to set when the weather isn't set to active.")] public float windNonWeatherActiveClamp = 0.6f;
    public float _windUpdateTime = 0f;
    public float _windUpdateTimer = 0f;

    public PAParticleField windParticleField;
    public PAParticleField _windParticleField;
    [Tooltip("How fast the wind particles appear to move.")] public float fastMovingWindParticleSpeed = 10f;
    [Tooltip("How fast the weather particles moves and determines how much player speed is effected.")] public float fastMovingWindActualSpeed = 6f;
    /// <summary>
    /// Color.gray plus 0.025 per channel gives RGB 0.525. The three-argument Color has alpha 1, so
    /// the alpha of the sum is 2.
    /// </summary>
    public Color windParticleColor = Color.gray + new Color(0.025f, 0.025f, 0.025f);

    public ClothRippleObjects[] clothRipples;
    public float clothRippleWindIntensityMinClamp = 0.25f;
    public int _windZoneFrameWait = 0;
    public int _windZoneFrameWaitCount = 0;

    public AnimationCurve windMain;
    public AnimationCurve windTurbulence;
    public AnimationCurve windPulseMagnitude;
    public AnimationCurve windPulseFrequency;
    public WindZone wind;

    public AnimationCurve snowCount = null;
    public AnimationCurve dustCount = null;
    public AnimationCurve debrisCount = null;

    public AnimationCurve snowXForce = null;
    public AnimationCurve snowYForce = null;
    public AnimationCurve snowZForce = null;

    public AnimationCurve dustXForce = null;
    public AnimationCurve dustYForce = null;
    public AnimationCurve dustZForce = null;

    [Header("Cloth Settings")]
    public AnimationCurve clothExternalAccelX;
    public AnimationCurve clothExternalAccelY;
    public AnimationCurve clothExternalAccelZ;
    public AnimationCurve clothRandomAccelX;
    public AnimationCurve clothRandomAccelY;
    public AnimationCurve clothRandomAccelZ;

    public AnimationCurve dynamicBoneWindGustMultiplier;
    public AnimationCurve dynamicBoneWindVariationAdditive;

    [Header("Shadow Settings")]
    public AnimationCurve shadowStrengthByTimeOfDay = null;
    public AnimationCurve shadowStrengthWeatherIntensityMultiplier = null;

    [Header("Post Process Settings")]
    public PostProcessVolume stormPostProcessVolume;
    public AnimationCurve stormPostProcessWeightCurve;
    public PostProcessVolume cavePostProcessVolume;
    public PostProcessVolume nightPostProcessVolume;
    public AnimationCurve nightPostProcessWeightCurve;
    /// <summary>
    /// These lists change through the Register and Unregister methods below. Turning WeatherActive
    /// off zeroes the external and random acceleration on each Cloth in _cloths.
    /// </summary>
    public List<Cloth> _cloths = new List<Cloth>();
    public List<DynamicBoneWindObject> _dynamicBoneWindObjects = new List<DynamicBoneWindObject>();
    public List<AnimatorWindObject> _animatorWindObjects = new List<AnimatorWindObject>();
    public List<ClothOverride> _clothOverride = new List<ClothOverride>();
    public List<WeatherBasedSounds> _weatherBasedSounds = new List<WeatherBasedSounds>();

    [Header("Weather Sounds")]
    public PlaylistController weatherSounds;
    public string[] weatherSoundClipNames;
    /// <summary>
    /// Indexed two ways: by _soundIntensityIndex (0 to 3) and by Level Index + 1. It therefore
    /// needs at least weatherSettings.Length + 1 entries, and at least four for the sound cases.
    /// </summary>
    public string[] weatherSoundVibrationTags;
    public string[] caveWeatherSoundClipNames;
    /// <summary>
    /// Setting this true makes the next UpdateWeatherWindAndSoundsBasedOnIntensity rerun the sound
    /// and vibration switch even when the intensity index is unchanged; that method then clears it.
    /// </summary>
    public bool _insideSoundsSet = false;

    /// <summary>
    /// Thresholds on _weatherIntensity. Below medSoundIntensity gives sound index 0, from
    /// medSoundIntensity up to but not including highSoundIntensity gives 1, and highSoundIntensity
    /// or more gives 2. With the defaults, 0.5 maps to 1 and 0.9 maps to 2.
    /// </summary>
    public float medSoundIntensity = .5f;
    public float highSoundIntensity = .9f;

    /// <summary>
    /// Both start at 2. The first sound update only switches if the computed index differs from 2,
    /// the previous index is -1, or _insideSoundsSet is set.
    /// </summary>
    public int _previousSoundIntensityIndex = 2;
    public int _soundIntensityIndex = 2;
    public int SoundIntensityIndex { [MethodImpl(MethodImplOptions.NoInlining)] get { return _soundIntensityIndex; } }

    /*========================================*/

    [Header("Weather Settings")]
    public WeatherSetting[] weatherSettings = null;

    [Tooltip("The initial snow level")] public int weatherInitLevel = 0;

    /// <summary>
    /// ProcessTransistion multiplies this by 60 to get its total time, so the default 0.5 becomes
    /// 30.
    /// </summary>
    [Tooltip("The amount of time in game time it takes to change weather levels. 1 = 1 hour .5 = 30 minutes. (in game time, not real time)")] public float weatherLevelTransition = .5f;

    [Tooltip("The index of the blizzard")] public int blizzardInt = 3;
    [Tooltip("The min amount of time before blizzard is auto set.")] public float blizzardMinTimer = 5f * 60f;
    /// <summary>
    /// Working copies of the blizzard limits. ChangeBlizzardTimer overwrites them, and
    /// ResetBlizzardTimerToDefault or UpdateBlizzardTimer copy the Inspector values back.
    /// </summary>
    public float _blizzardMinTimer;
    [Tooltip("The max amount of time before blizzard is auto set.")] public float blizzardMaxTimer = 7f * 60f;
    public float _blizzarMaxTimer;
    public float _blizzardRandTime = 0f;
    public float _blizzardCurrentTime = 0f;

    [Tooltip("The index of the blizzard")] public int respawnBlizzard = 4;
    [Tooltip("The amount of time before respawn blizzard happens.")] public float respawnBlizzardTimer = 1f;
    public float outOfCombatBlizzardTimer = 0f;
    public bool _didRespawn = false;


    [Header("Particle References")]
    public Transform mainCamera;
    //To update the particle amount
    public PAParticleField[] snowParticleFieldPrefabs;
    public PAParticleField[] _snowParticleField;
    public PAParticleField dustParticleField;
    public PAParticleField _dustParticleField;
    public PAParticleField debrisParticleField;
    public PAParticleField _debrisParticleField;
    public bool _toggleEnvironmentParticles = true;
    public bool ToggleEnvironmentParticles
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { _toggleEnvironmentParticles = value; }
    }
    public ParticleSystem farFogRing;
    public bool _toggleMediumFogRing = false;
    public ParticleSystem mediumFogRing;
    public ParticleSystem closeFogRing;

    /// <summary>
    /// Set by the WeatherIntensity setter. SetScaledWeather and ProcessWeatherIntensityTransition
    /// write _weatherIntensity directly and leave this flag untouched.
    /// </summary>
    [HideInInspector] public bool forceUpdateBasedOnSetIntensity = false;

    public float WeatherIntensity
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _weatherIntensity; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _weatherIntensity = value;
            forceUpdateBasedOnSetIntensity = true;
        }
    }
    /// <summary>
    /// While true, turning WeatherActive off updates only the instanced dust and debris fields and
    /// skips the prefab particle fields.
    /// </summary>
    public bool _firstRun = true;

    /// <summary>
    /// Start creates this only when the autosave has a SnowLevel key and the field is still null.
    /// GetScaledWeatherIntensity, SetWeatherOverride, ProcessWeatherIntensityTransition and the
    /// save code all dereference it.
    /// </summary>
    public Level _snowLevel;

    public PAParticleField[] SnowParticleField
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _snowParticleField; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { _snowParticleField = value; }
    }

    public bool ToggleMediumFogRing
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _toggleMediumFogRing; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { _toggleMediumFogRing = value; }
    }

    public SunShafts _sunShafts;
    public GraphicsLogic _graphicsLogic;
    public AzureSky_Controller _skyControl;
    public GlobalFog _globalFog;

    public Quaternion _startWindRotation;

    /// <summary>
    /// Stack of forced level indices for SetWeatherOverride. The last element decides the level,
    /// and nonOverrideIndex is used once the list is empty.
    /// </summary>
    public List<int> weatherOverrides = new List<int>();
    public int nonOverrideIndex = -1;

    public AzureSky_Controller SkyControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _skyControl; }
    }

    [HideInInspector] public bool pushParticlesInFastMovingDirection = false;
    [HideInInspector] public Vector3 fastMovingWindDirection = Vector3.zero;
    [HideInInspector] public Vector3 fastMovingWindPosition = Vector3.zero;

    public DataManager _dataManager = null;
    public MasterAI _masterAi = null;

    public VibrationManager _vibrationManager;
    public VibrationManager.ActiveVibration _activeVibration = new VibrationManager.ActiveVibration();

    public bool _weatherActive = false;

    public EnvironmentParticles[] _environmentParticles;

    public bool _quitting = false;

    /// <summary>
    /// lastTime is the Lerp factor in FogMaskUpdate, and deltaTime is the step
    /// ProcessWeatherIntensityTransition passes to the Level.
    /// </summary>
    public float lastTime;
    public float deltaTime;

    public BossTempleCutsceneController _bossTempleCutsceneController;

    public float _windChangeLerpUpdate = 0f;

    public float _windRotationLerpUpdate = 0f;

    public float _windUVScrollTotalTime = 0f;

    /// <summary>
    /// Written back to RenderSettings.sun.shadows when the component is destroyed in the editor.
    /// </summary>
    public LightShadows _lightShadows = LightShadows.Soft;

    public Color _fastMovingWindOffColor = Color.clear;

    public float _fastMovingWindChangeSpeed = 3f;

    public static WeatherManager Inst { [MethodImpl(MethodImplOptions.NoInlining)] get { return inst; } }

    /// <summary>
    /// Relies on the bool conversion of UnityEngine.Object, so it is false when inst is null or its
    /// object has been destroyed.
    /// </summary>
    public static bool Available { [MethodImpl(MethodImplOptions.NoInlining)] get { return inst; } }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    { inst = this; }

    /// <summary> Call to change the blizzard timings. Will call when the blizzard hits the next time.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ChangeBlizzardTimer(float min, float max)
    {
        // Changes only the working limits. blizzardMinTimer and blizzardMaxTimer keep their
        // values, so ResetBlizzardTimerToDefault can restore them.
        _blizzardMinTimer = min;
        _blizzarMaxTimer = max;
    }

    /// <summary> Reset the blizzard min and max timers to the default. </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetBlizzardTimerToDefault()
    {
        _blizzardMinTimer = blizzardMinTimer;
        _blizzarMaxTimer = blizzardMaxTimer;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateBlizzardTimer()
    {
        // Does the same as ResetBlizzardTimerToDefault: both limits go back to the Inspector
        // values.
        _blizzardMinTimer = blizzardMinTimer;
        _blizzarMaxTimer = blizzardMaxTimer;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterClothOverride(ClothOverride clothOverride)
    {
        _clothOverride.AddUnique(clothOverride);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnregisterClothOverride(ClothOverride clothOverride)
    {
        _clothOverride.RemoveSafely(clothOverride);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterCloth(Cloth cloth)
    {
        // _cloths is read by the WeatherActive setter; registering or unregistering only changes
        // the list.
        _cloths.AddUnique(cloth);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnregisterCloth(Cloth cloth)
    {
        _cloths.RemoveSafely(cloth);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterDynamicBoneWindObject(DynamicBoneWindObject inDynamicBoneWindObject)
    {
        _dynamicBoneWindObjects.AddUnique(inDynamicBoneWindObject);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnregisterDynamicBoneWindObject(DynamicBoneWindObject inDynamicBoneWindObject)
    {
        _dynamicBoneWindObjects.RemoveSafely(inDynamicBoneWindObject);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterAnimatorWindObject(AnimatorWindObject inAnimatorWindObject)
    {
        _animatorWindObjects.AddUnique(inAnimatorWindObject);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnregisterAnimatorWindObject(AnimatorWindObject inAnimatorWindObject)
    {
        _animatorWindObjects.RemoveSafely(inAnimatorWindObject);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterWeatherBasedSound(WeatherBasedSounds weatherBasedSound)
    {
        _weatherBasedSounds.AddUnique(weatherBasedSound);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnregisterWeatherBasedSound(WeatherBasedSounds weatherBasedSound)
    {
        _weatherBasedSounds.RemoveSafely(weatherBasedSound);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        _dataManager = DataManager.Instance;

        // Game Checkpooint: _data
        if (_dataManager.WorldData.autoSaveData.ContainsKey("SnowLevel"))
        {
            var GameTime = TimeManager.Inst.timer;

            if (_snowLevel == null)
                _snowLevel = new Level();

            // The timer is added because the save code stored the countdown minus the timer. For
            // example, a value saved as 400 and loaded when the timer reads 20 gives a countdown
            // of 420.
            _snowLevel.countdown = (float)_dataManager.WorldData.autoSaveData["SnowCountdown"] + GameTime;
            _snowLevel._transistion = (float)_dataManager.WorldData.autoSaveData["SnowTransistion"];
            _snowLevel._totalFrequency = (float)_dataManager.WorldData.autoSaveData["SnowTotalFrequency"];
            // These are unboxing casts and must match the stored boxed type exactly. The save code
            // writes float for the countdown, transition and frequency and int for the three
            // indices; any other stored type throws InvalidCastException.
            _snowLevel._index = (int)_dataManager.WorldData.autoSaveData["SnowLevel"];
            _snowLevel._target = (int)_dataManager.WorldData.autoSaveData["SnowTargetLevel"];
            _snowLevel._lerpTo = (int)_dataManager.WorldData.autoSaveData["SnowLerpTo"];

            // The vibration tag is restored at once from the loaded level, with Index + 1 mapping
            // level -1 to element 0.
            _vibrationManager = VibrationManager.inst;
            ResetActiveVibration();
            _activeVibration.vibrationTag = weatherSoundVibrationTags[_snowLevel.Index + 1];
            _vibrationManager.ChangeActiveVibration(_activeVibration);
        }

        _masterAi = MasterAI.Inst;

        _vibrationManager = VibrationManager.inst;

        if (RenderSettings.skybox.HasProperty("_AtmosphereThickness"))
        {
            RenderSettings.skybox.SetFloat("_AtmosphereThickness", 0.508f);
        }

    }


    public bool WeatherActive
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _weatherActive; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            // Every assignment, even of the current value, reruns the whole switch: the layer
            // toggle, the sound volume, and then either the on branch or the off branch.
            MaterialAndTextureManager.Inst.ToggleLayersNormal(value);
            _weatherActive = value;
            if (_weatherActive)
            {
                weatherSounds.Volume = 1f;
                CalculateClothOverride();
                // The far ring starts only when the medium fog ring toggle is off. Turning weather
                // off stops both rings.
                if (!ToggleMediumFogRing)
                {
                    farFogRing.Play();
                }
            }
            else
            {
                weatherSounds.Volume = 0f;

                // Clearing both accelerations leaves each registered cloth without wind force
                // while weather is off.
                foreach (Cloth cloth in _cloths)
                {
                    cloth.externalAcceleration = Vector3.zero;
                    cloth.randomAcceleration = Vector3.zero;
                }

                mediumFogRing.Stop();
                farFogRing.Stop();
                examineForm.Inst._fogSprite.Value = new Vector4(0f, 0f, 0f, 0f);

                // Prefab particle fields are skipped on the first run, and the snow prefabs are
                // also skipped when asset bundles are in use. The instanced dust and debris fields
                // below are set in every case.
                if (!_firstRun)
                {
                    if (!RalreTo.Manager.AssetManager.Inst.useAssetBundles)
                    {
                        for (int i = 0; i < snowParticleFieldPrefabs.Length; i++)
                            snowParticleFieldPrefabs[i].UpdateParticleCount(0);
                    }

                    // Dust is set to 5000 and debris to 0 on both the prefab fields and the
                    // instanced fields.
                    dustParticleField.UpdateParticleCount(5000);
                    debrisParticleField.UpdateParticleCount(0);

                }

                _dustParticleField.UpdateParticleCount(5000);
                _debrisParticleField.UpdateParticleCount(0);

                examineForm.Inst._screenFogSprite.Value = new Vector4(0f, 0f, 0f, 0f);
            }
        }
    }

    /// <summary> Called from external functions to active or disable the weather. Use this instead of WeatherActive.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WeatherActiveToggle(bool toggle)
    {
        // Goes through the WeatherActive setter first, then tells MasterAI if Start found one, so
        // both switch together.
        WeatherActive = toggle;
        if (_masterAi != null)
            _masterAi.WeatherToggle(toggle);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        // Restoring sun shadows and saving the level on destruction happen only in the editor;
        // OnDisable does the same save during play.
        if (Application.isEditor)
        {
            RenderSettings.sun.shadows = _lightShadows;

            if (_dataManager != null && _dataManager.WorldData.autoSaveData.ContainsKey("SnowLevel"))
            {
                var GameTime = TimeManager.Inst.timer;

                // Start undoes this subtraction by adding the timer back on load.
                _dataManager.WorldData.autoSaveData["SnowCountdown"] = _snowLevel.countdown - GameTime;
                _dataManager.WorldData.autoSaveData["SnowTransistion"] = _snowLevel._transistion;
                _dataManager.WorldData.autoSaveData["SnowTotalFrequency"] = _snowLevel._totalFrequency;
                _dataManager.WorldData.autoSaveData["SnowLevel"] = _snowLevel._index;
                _dataManager.WorldData.autoSaveData["SnowTargetLevel"] = _snowLevel._target;
                _dataManager.WorldData.autoSaveData["SnowLerpTo"] = _snowLevel._lerpTo;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnApplicationQuit()
    {
        _quitting = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        // Unity calls OnApplicationQuit before OnDisable when the application quits, so _quitting
        // keeps this save from running during shutdown.
        if (Application.isPlaying && !_quitting)
        {
            if (_dataManager != null && _dataManager.WorldData.autoSaveData.ContainsKey("SnowLevel"))
            {
                var GameTime = TimeManager.Inst.timer;

                _dataManager.WorldData.autoSaveData["SnowCountdown"] = _snowLevel.countdown - GameTime;
                _dataManager.WorldData.autoSaveData["SnowTransistion"] = _snowLevel._transistion;
                _dataManager.WorldData.autoSaveData["SnowTotalFrequency"] = _snowLevel._totalFrequency;
                _dataManager.WorldData.autoSaveData["SnowLevel"] = _snowLevel._index;
                _dataManager.WorldData.autoSaveData["SnowTargetLevel"] = _snowLevel._target;
                _dataManager.WorldData.autoSaveData["SnowLerpTo"] = _snowLevel._lerpTo;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // Each enable resets the screen fog vector to zero, so FogMaskUpdate lerps it up from
        // nothing.
        examineForm.Inst._screenFogSprite.Value = new Vector4(0f, 0f, 0f, 0f);
    }

    /// <summary>
    /// Level -1 reports 0. Otherwise intensity is scaled back to a level and rounded; for example,
    /// 0.5 with five settings gives 0.5 * 4 = 2.
    /// </summary>
    public int GetScaledWeatherIntensity { [MethodImpl(MethodImplOptions.NoInlining)] get { return Mathf.RoundToInt(_snowLevel.Index == -1 ? 0 : (_weatherIntensity * (weatherSettings.Length - 1))); } }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetScaledWeather(float value) {  _weatherIntensity = (value / (float)(weatherSettings.Length - 1)); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetWeatherOverride(int index, bool add)
    {
        // Add 3 and then 1, and the level becomes 1. Remove 1 and it returns to 3. Remove 3 and it
        // falls back to nonOverrideIndex, which is -1 by default.
        if (add)
        {
            if (!weatherOverrides.Contains(index))
                weatherOverrides.AddUnique(index);
        }
        else
            weatherOverrides.RemoveSafely(index);

        if (weatherOverrides.Count != 0)
        {
            _snowLevel.ChangeLevel(weatherOverrides[weatherOverrides.Count - 1], weatherSettings, weatherLevelTransition);
            // Matching _target to the new index makes ProcessRandomWeather treat the level as
            // settled. The change is therefore immediate, with no transition, and the random
            // countdown keeps running.
            _snowLevel._target = _snowLevel.Index;
        }
        else
        {
            _snowLevel.ChangeLevel(nonOverrideIndex, weatherSettings, weatherLevelTransition);
            _snowLevel._target = _snowLevel.Index;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessWeatherIntensityTransition()
    {
        if (!overrideWeather)
        {
            // While the boss temple cutscene controller is active and enabled, the level stops
            // advancing. Intensity, sound index and vibration below are still derived from the
            // current level.
            if(_bossTempleCutsceneController == null || (_bossTempleCutsceneController != null && !_bossTempleCutsceneController.isActiveAndEnabled)) //This is for NO snow  during the Cutscene
            _snowLevel.ProcessRandomWeather(weatherSettings, weatherLevelTransition, deltaTime);

            // Uses _index rather than _lerpTo, so intensity changes only when a transition
            // completes or the level is forced; with five settings, level 2 gives 0.5.
            _weatherIntensity = (float)_snowLevel._index / (float)(weatherSettings.Length - 1);

            if (_weatherIntensity >= medSoundIntensity && _weatherIntensity < highSoundIntensity)
            {
                _soundIntensityIndex = 1;
            }
            else if (_weatherIntensity >= highSoundIntensity)
            {
                _soundIntensityIndex = 2;
            }
            else
            {
                _soundIntensityIndex = 0;
            }

            // The weather tag is pushed only when the priority of the vibration manager's next
            // level is at least this vibration's priority; level -1 maps to tag element 0.
            if (_vibrationManager._nextLevel._priority >= _activeVibration._priority)
            {
                _activeVibration.vibrationTag = weatherSoundVibrationTags[_snowLevel.Index + 1];
                _vibrationManager.ChangeActiveVibration(_activeVibration);
            }
        }
        else
        {
            // Values below 1, including the default 0, are raised to 1 in the field itself, so the
            // Inspector shows the clamped value.
            if (weatherOverride < 1f)
                weatherOverride = 1f;

            _weatherIntensity = weatherOverride / 100f;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BossTempleCutsceneController GetBossTempleCutsceneController()
    {
        // Searches once and caches the result: active objects first, then the overload with true,
        // which also finds inactive ones. A null result means the search runs again on the next
        // call.
        if(_bossTempleCutsceneController == null)
        {
            _bossTempleCutsceneController = FindObjectOfType<BossTempleCutsceneController>();
            if(_bossTempleCutsceneController == null)
            {
                _bossTempleCutsceneController = FindObjectOfType<BossTempleCutsceneController>(true);
            }
        }

        return _bossTempleCutsceneController;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FogMaskUpdate()
    {
        // Each call moves the screen fog vector toward its target. x is the mask strength, and y,
        // z and w come from SelectedArea._altFogSetting. The override target moves at lastTime and
        // the curve target at 0.3 times that; Vector4.Lerp clamps the factor to 0..1.
        if (overrideFogMask)
        {
            examineForm.Inst._screenFogSprite.Value = Vector4.Lerp(examineForm.Inst._screenFogSprite.Value, new Vector4(fogMaskOverrideValue, SelectedArea._altFogSetting.screenFogDensity, SelectedArea._altFogSetting.screenFogStart, SelectedArea._altFogSetting.screenFogEnd), lastTime);
        }
        else
        {
            examineForm.Inst._screenFogSprite.Value = Vector4.Lerp(examineForm.Inst._screenFogSprite.Value, new Vector4(fogMaskIntensity.Evaluate(_weatherIntensity), SelectedArea._altFogSetting.screenFogDensity, SelectedArea._altFogSetting.screenFogStart, SelectedArea._altFogSetting.screenFogEnd), lastTime * 0.3f);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateWeatherWindAndSoundsBasedOnIntensity()
    {
        if (WeatherActive)
        {
            // Runs when the index changed, when the previous index is -1, or when _insideSoundsSet
            // forces it. Nothing runs while WeatherActive is false.
            if (_soundIntensityIndex != _previousSoundIntensityIndex || _previousSoundIntensityIndex == -1 || _insideSoundsSet == true)
            {
                _insideSoundsSet = false;
                _previousSoundIntensityIndex = _soundIntensityIndex;
                // Each case selects the vibration tag at the same index. Cases 1 to 3 fade the
                // MicroSoundBank group to volume 0.8 over 0.7 seconds and change the playlist in
                // the completion callback, while case 0 changes it at once. Any other index hits
                // default and does nothing.
                switch (_soundIntensityIndex)
                {
                    case 0:
                        // Control Vibration Manager
                        ResetActiveVibration();
                        _activeVibration.vibrationTag = weatherSoundVibrationTags[0];
                        _vibrationManager.ChangeActiveVibration(_activeVibration);

                        // Play Sounds
                        weatherSounds.ChangePlaylistWithCTClipClips(null);
                        break;
                    case 1:
                        // Control Vibration Manager
                        ResetActiveVibration();
                        _activeVibration.vibrationTag = weatherSoundVibrationTags[1];
                        _vibrationManager.ChangeActiveVibration(_activeVibration);

                        // Play Sounds
                        MasterAudio.FadeSoundGroupToVolume("MicroSoundBank", 0.8f, 0.7f, () => {
                            weatherSounds.ChangePlaylistWithCTClipClips(null);
                        });
                        break;
                    case 2:
                        // Control Vibration Manager
                        ResetActiveVibration();
                        _activeVibration.vibrationTag = weatherSoundVibrationTags[2];
                        _vibrationManager.ChangeActiveVibration(_activeVibration);
                        // Play Sounds
                        MasterAudio.FadeSoundGroupToVolume("MicroSoundBank", 0.8f, 0.7f, () => {
                            weatherSounds.ChangePlaylistWithCTClipClips(null);
                        });
                        break;
                    case 3:
                        // Control Vibration Manager
                        ResetActiveVibration();
                        _activeVibration.vibrationTag = weatherSoundVibrationTags[3];
                        _vibrationManager.ChangeActiveVibration(_activeVibration);

                        // Play Sounds
                        MasterAudio.FadeSoundGroupToVolume("MicroSoundBank", 0.8f, 0.7f, () => {
                            weatherSounds.ChangePlaylistWithCTClipClips(null);
                        });
                        break;
                    default:
                        break;
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetActiveVibration()
    {
        // Called before every tag change, so each change starts from the default lerp speed.
        _activeVibration.lerpSpeed = _activeVibration._defaultLerpSpeed;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        // After OnApplicationQuit sets _quitting, no per-frame weather work runs.
        if (!_quitting)
        {
            LateUpdateFunctionForQuitting();

            // Particle counts are left alone while the boss temple cutscene controller is active
            // and enabled, the same condition that pauses level progression.
            if (_bossTempleCutsceneController == null || (_bossTempleCutsceneController != null && !_bossTempleCutsceneController.isActiveAndEnabled)) //This is for the NO snow
            {
                AdjustParticleCount();
            }
        }


    }

    /// <summary> Will store the snow level state and be used to determine the weather. </summary>
    public class Level
    {
        public float countdown = 0; // Timer that counts down until the next weather switch
        public float _totalFrequency = 0; // counter used to determine the countdown
        public float _transistion = 0; // 0-1 multiplier

        public int _index = -1; // The index that matches the weather settings to what actually is affecting the system
        public int _target = -1; // The index that the weather wants to switch to
        public int _lerpTo = -1; // An intermediate index that matches the weather settings, this one lerps over time to change weather conditions smoothly
        public int Index { [MethodImpl(MethodImplOptions.NoInlining)] get { return _index; } }
        public int Target { [MethodImpl(MethodImplOptions.NoInlining)] get { return _target; } }
        public int LerpTo { [MethodImpl(MethodImplOptions.NoInlining)] get { return _lerpTo; } }

        /// <summary> When a override is given, set the index to the level. </summary>
        /// <param name="inLevel">Specifically the index of the level to set.</param>
        /// <param name="inSettings">Global level settings in the weather manager.</param>
        /// <param name="inLevelTransistion">Time it takes to transist to the new level.</param>
        /// <returns>Returns True if we successfully can transist, sometimes you can't.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ChangeLevel(int inLevel, LevelSetting[] inSettings, float inLevelTransistion)
        {
            // Any index from -1 up is accepted as given, even beyond weatherSettings. Below -1 the
            // index becomes 0 and false is returned; for example, -3 gives level 0.
            _index = inLevel;

            if (_index >= WeatherManager.BaseLevel)
            {
                return true;
            }

            _index = 0;

            return false;
        }

        /// <summary> Random weather logic.</summary>
        /// <param name="inSettings">Global level settings in the weather manager.</param>
        /// <param name="inLevelTransistion">Time it takes to transist to the new level.</param>
        /// <param name="deltaTime">How fast time passes.</param>
        /// <param name="nonRandomSet">Usually determine by quest triggers, or specific locations the weather must be a specific value.</param>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessRandomWeather(LevelSetting[] inSettings, float inLevelTransistion, float deltaTime, int nonRandomSet = -1)
        {
            // A settled level (_index equal to _target) counts down until a new target is chosen;
            // an unsettled one advances the transition instead.
            if (_index == _target)
            {
                // Count down the Timer to next weather switch for random ones
                if (countdown >= 0)
                {
                    // The countdown is decremented while it is at least 0, so a new pick happens
                    // on the first call after it drops below zero.
                    countdown -= deltaTime;
                    // Do a check to see if it's time to cancel the forced random level :
                    if (_lerpTo == nonRandomSet)
                    {
                        nonRandomSet = -1;
                    }
                }
                else
                {
                    // Pick a new Level 
                    int newRandomLevel = nonRandomSet;

                    // Weighted pick: the frequency total is summed once and cached in
                    // _totalFrequency, then a random value in that range is reduced by each weight
                    // until it goes negative. With weights 1, 3 and 1 and a roll of 2.5: 2.5 - 1 =
                    // 1.5, then 1.5 - 3 = -1.5, so level 1 is picked.
                    if (newRandomLevel <= -1)
                    {
                        if (_totalFrequency <= 0)
                            for (int i = 0, n = inSettings.Length; i < n; i++)
                                _totalFrequency += inSettings[i].levelFrequency;
                        float randomFrequency = UnityEngine.Random.Range(0f, _totalFrequency);

                        for (int i = 0, n = inSettings.Length; i < n; i++)
                        {
                            randomFrequency -= inSettings[i].levelFrequency;

                            if (randomFrequency < 0)
                            {
                                newRandomLevel = i;
                                break;
                            }
                        }
                    }

                    // Only _target changes here. _index follows through ProcessTransistion on
                    // later calls.
                    _target = newRandomLevel;

                    // Set a countdown before making the next random weather switch
                    countdown = UnityEngine.Random.Range(inSettings[_target].levelDuration.x, inSettings[_target].levelDuration.y);
                }
            }
            else
            {
                _transistion = ProcessTransistion(inLevelTransistion, deltaTime);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float ProcessTransistion(float inLevelTransistion, float deltaTime)
        {
            // Positions are normalized by weatherSettings.Length - 1 of the singleton. The rate is
            // the normalized distance from _index to _target divided by 100 times the total time.
            // With five settings, a transition value of 0.5 (total 30) and a jump from 0 to 4, the
            // rate is 1/3000, so _transistion reaches 1 once deltaTime sums to 3000. A jump from 0
            // to 2 takes 6000.
            float goal = (((float)_target) / (WeatherManager.inst.weatherSettings.Length - 1));

            float totalTime = inLevelTransistion * 60f;

            float value = Mathf.Abs(goal - (((float)_index) / (WeatherManager.inst.weatherSettings.Length - 1))) / (100f * totalTime);

            // Starts from the current _lerpTo, which is rewritten on each call, so the
            // interpolation runs from a moving start point; _lerpTo defaults to -1.
            float old = (((float)_lerpTo) / (WeatherManager.inst.weatherSettings.Length - 1));

            _transistion += deltaTime * value;

            _lerpTo = Mathf.RoundToInt(
                                    Mathf.Lerp(old,
                                                        goal,
                                                        _transistion) * (WeatherManager.inst.weatherSettings.Length - 1)
                                    ); // interpolate new weather with target weather to nicely transit with weather impacts

            // On completion all three indices equal the target and _transistion resets to 0, which
            // makes the level settled again for ProcessRandomWeather.
            if (_transistion >= 1)
            {
                _index = _lerpTo = _target;
                _transistion = 0;
            }

            return _transistion;
        }
    }

    /// <summary>
    /// Per-level weight and duration range read by Level.ProcessRandomWeather; WeatherSetting
    /// extends it for weatherSettings.
    /// </summary>
    [System.Serializable]
    public class LevelSetting
    {
        /// <summary> How often the weather will chnage from this triggered level? </summary>
        [Tooltip("How often the weather will reach this level? The bigger number mean higher chance")] public float levelFrequency = 1;

        /// <summary> Two random numbers between the x to y period of seconds to indicate how long will the weather stay at this level? </summary>
        [Tooltip("The random seconds between these two value to indicate how long will the weather stay at this level? ")] public Vector2 levelDuration = new Vector2(60f * 60f, 120f * 60f); // X-Secs to Y-Secs
    }

    [System.Serializable]
    public class ClothRippleObjects
    {
        public Material clothRippleMaterial;
        public Vector2 minMaxWaveHeight;

        [HideInInspector]
        public float defaultSpeed;
        [HideInInspector]
        public float defaultHeight;
    }

    /// <summary>
    /// Entry kept in _clothOverride through RegisterClothOverride and UnregisterClothOverride.
    /// </summary>
    public class ClothOverride
    {
        public Transform root;
        public Transform target;
        public float intensity;
        public float radius;
    }
}

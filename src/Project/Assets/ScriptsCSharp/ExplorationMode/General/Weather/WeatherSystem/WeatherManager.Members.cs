/*
 * Advances the day clock each frame and drives the blizzard countdown, wind, weather sounds,
 * particle counts and cloth from the weather's intensity. LateUpdateFunctionForQuitting is the
 * per-frame entry: it scales real frame time by globalSpeed, moves the clock, sets up the snow
 * level lazily and totals the settings' frequencies on its first run. It then runs the intensity
 * transition, the wind and sound update, UpdateWind and, while weather is active, the cloth pass.
 * Small holders below keep the screen fog values and the terrain's weather flag as shader globals.
 */
using System.Collections.Generic;
using UnityEngine;

// The weather manager's clock, its per-frame work and the members its callers use.
public partial class WeatherManager
{
    /// <summary>
    /// Night wraps past midnight, so it covers times at or after 20 or before 6.
    /// </summary>
    public const float nightStart = 20f;
    public const float nightEnd = 6f;

    public static WeatherManager Instance { get { return inst; } }

    [Tooltip("Time of day in hours (0-24).")] public float globalTime = 12f;
    [Tooltip("Game seconds that pass for each real second.")] public float globalSpeed = 1f;
    [Tooltip("Hours that pass at once on the next frame.")] public float passTime;
    public Vector2 sunAngle;
    [Range(-90f, 90f)] public float windXRotation;
    public bool enableInsideToggle;
    public Vector3 _windDirection = Vector3.forward;

    public float TimeOfDay { get { return globalTime; } }

    /// <summary>
    /// Wraps into 0 to 24: 25 becomes 1 and -2 becomes 22.
    /// </summary>
    public void SetTimeOfDay(float inTimeOfDay) { globalTime = Mathf.Repeat(inTimeOfDay, 24f); }

    public void SetSimulationSpeed(float inSpeed) { globalSpeed = inSpeed; }

    public void LateUpdateFunctionForQuitting()
    {
        lastTime = Time.deltaTime;
        // Game seconds this frame; with globalSpeed 60 and a 0.5 s frame that is 30.
        deltaTime = lastTime * globalSpeed;
        // Seconds are turned to hours: 30 game seconds add about 0.0083, and 23.99 plus 0.02 wraps
        // to 0.01.
        globalTime = Mathf.Repeat(globalTime + passTime + deltaTime / 3600f, 24f);
        passTime = 0f;

        // Made on first use, with its index, target and lerp target all starting at the initial
        // level.
        if (_snowLevel == null)
        {
            _snowLevel = new Level();
            _snowLevel._index = _snowLevel._target = _snowLevel._lerpTo = weatherInitLevel;
        }
        if (_firstRun)
        {
            _firstRun = false;
            // Frequencies are summed once, before the first blizzard wait is drawn.
            _snowLevel._totalFrequency = 0;
            foreach (WeatherSetting setting in weatherSettings)
                _snowLevel._totalFrequency += setting.levelFrequency;
            ResetBlizzardTimerToDefault();
            _blizzardRandTime = Random.Range(_blizzardMinTimer, _blizzarMaxTimer);
        }

        _blizzardCurrentTime += deltaTime;
        // The countdown runs in game seconds and restarts only while blizzardInt is a valid
        // settings index; otherwise it keeps counting.
        if (_blizzardCurrentTime >= _blizzardRandTime && blizzardInt < weatherSettings.Length)
        {
            _blizzardCurrentTime = 0f;
            _blizzardRandTime = Random.Range(_blizzardMinTimer, _blizzarMaxTimer);
            // A new wait is always drawn, but the target moves only when no weather override is
            // set or queued.
            if (!overrideWeather && weatherOverrides.Count == 0)
                _snowLevel._target = blizzardInt;
        }

        ProcessWeatherIntensityTransition();
        UpdateWeatherWindAndSoundsBasedOnIntensity();
        // A sound gets the shared index only when its array is long enough for it.
        for (int i = 0; i < _weatherBasedSounds.Count; i++)
            if (_weatherBasedSounds[i] != null && _weatherBasedSounds[i].sounds != null && _soundIntensityIndex < _weatherBasedSounds[i].sounds.Length)
                _weatherBasedSounds[i].Index = _soundIntensityIndex;
        UpdateWind();
        if (_weatherActive)
            CalculateClothOverride();
    }

    public void UpdateWind()
    {
        // Same choice as currentForceApplied: with intensity 0.8, a clamp of 0.3 and no active
        // weather, this is 0.3.
        float intensity = overrideWind ? overrideWindIntensity : (_weatherActive ? _weatherIntensity : Mathf.Min(_weatherIntensity, windNonWeatherActiveClamp));

        _windUpdateTimer += deltaTime;
        if (_windUpdateTimer >= _windUpdateTime)
        {
            _windUpdateTimer = 0f;
            // The Max keeps the range valid when the maximum is set below the minimum.
            _windUpdateTime = Random.Range(windUpdateInterval, Mathf.Max(windUpdateInterval, windUpdateIntervalMax));
            // An override keeps its yaw; only free wind gets a new random heading.
            if (!overrideWind)
                windYRotation = Random.Range(0f, 360f);
        }
        // Eases toward the target by real frame time, not game time: speed 2 at a 0.016 s frame
        // moves about 3% of the way.
        _windDirection = Vector3.Slerp(_windDirection, Quaternion.Euler(windXRotation, windYRotation, 0f) * Vector3.forward, Mathf.Clamp01(windChangeLerpSpeed * lastTime));

        if (wind != null)
        {
            wind.transform.rotation = Quaternion.LookRotation(_windDirection);
            if (windMain != null) wind.windMain = windMain.Evaluate(intensity);
            if (windTurbulence != null) wind.windTurbulence = windTurbulence.Evaluate(intensity);
            if (windPulseMagnitude != null) wind.windPulseMagnitude = windPulseMagnitude.Evaluate(intensity);
            if (windPulseFrequency != null) wind.windPulseFrequency = windPulseFrequency.Evaluate(intensity);
        }
        foreach (AnimatorWindObject windObject in _animatorWindObjects)
            if (windObject != null && windObject.animator != null)
                windObject.animator.SetFloat(windObject.windParameter, intensity);
    }

    public void AdjustParticleCount()
    {
        if (!_toggleEnvironmentParticles)
            return;
        // Counts follow the raw intensity, not the clamped wind value, rounded to whole particles.
        if (_snowParticleField != null && snowCount != null)
            foreach (PAParticleField field in _snowParticleField)
                if (field != null)
                    field.UpdateParticleCount(Mathf.RoundToInt(snowCount.Evaluate(_weatherIntensity)));
        if (_dustParticleField != null && dustCount != null)
            _dustParticleField.UpdateParticleCount(Mathf.RoundToInt(dustCount.Evaluate(_weatherIntensity)));
        if (_debrisParticleField != null && debrisCount != null)
            _debrisParticleField.UpdateParticleCount(Mathf.RoundToInt(debrisCount.Evaluate(_weatherIntensity)));
    }

    // Cloth follows the wind by the weather's curves; a cloth under an override's root uses that override's intensity.
    public void CalculateClothOverride()
    {
        if (clothExternalAccelX == null || clothRandomAccelX == null)
            return;
        foreach (Cloth cloth in _cloths)
        {
            if (cloth == null)
                continue;
            float intensity = _weatherIntensity;
            // When several override roots contain the cloth, the last one in the list wins.
            foreach (ClothOverride clothOverride in _clothOverride)
                if (clothOverride.root != null && cloth.transform.IsChildOf(clothOverride.root))
                    intensity = clothOverride.intensity;
            Quaternion toWind = Quaternion.LookRotation(_windDirection);
            // External acceleration is turned into the wind's frame, so its z points along the
            // wind; random acceleration stays in world axes.
            cloth.externalAcceleration = toWind * new Vector3(clothExternalAccelX.Evaluate(intensity), clothExternalAccelY.Evaluate(intensity), clothExternalAccelZ.Evaluate(intensity));
            cloth.randomAcceleration = new Vector3(clothRandomAccelX.Evaluate(intensity), clothRandomAccelY.Evaluate(intensity), clothRandomAccelZ.Evaluate(intensity));
        }
    }

    // The screen fog that the fog shader reads.
    public FogArea SelectedArea = new FogArea();

    [System.Serializable]
    public class FogArea
    {
        public FogSetting _altFogSetting = new FogSetting();
    }

    [System.Serializable]
    public class FogSetting
    {
        public float screenFogDensity;
        public float screenFogStart;
        public float screenFogEnd;
    }
}

// The fog values the screen-fog shader reads, kept as shader globals.
public class examineForm
{
    public static readonly examineForm Inst = new examineForm();
    public readonly GlobalVector _screenFogSprite = new GlobalVector("_ScreenFog");
    public readonly GlobalVector _fogSprite = new GlobalVector("_Fog");

    public class GlobalVector
    {
        public readonly string _name;
        public GlobalVector(string inName) { _name = inName; }
        /// <summary>
        /// No value is kept here: each read and write goes straight to the shader global of that
        /// name.
        /// </summary>
        public Vector4 Value { get { return Shader.GetGlobalVector(_name); } set { Shader.SetGlobalVector(_name, value); } }
    }
}

// Switches the terrain's normal layers between the clear and the snowing look.
public class MaterialAndTextureManager
{
    public static readonly MaterialAndTextureManager Inst = new MaterialAndTextureManager();
    public bool _layersNormal;
    public void ToggleLayersNormal(bool inWeatherActive) { _layersNormal = inWeatherActive; Shader.SetGlobalFloat("_WeatherActive", inWeatherActive ? 1f : 0f); }
}

namespace RalreTo.Manager
{
    public class AssetManager
    {
        public static readonly AssetManager Inst = new AssetManager();
        public bool useAssetBundles;
    }
}

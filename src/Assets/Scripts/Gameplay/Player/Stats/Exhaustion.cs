/*
 * Drives a player's survival stats and their feedback each frame: cold, hunger and exhaustion rise
 * with time, weather and spent stamina, cold falls in warm places and exhaustion falls at rest,
 * and past their thresholds cold shakes the player and costs health while exhaustion plays yawns
 * and steam breath. Start caches the player, its stats and the scene managers, resets the timers
 * with Init and subscribes to health, stamina and fire events. Update then runs the stat rise,
 * coughs, breathing, heartbeat, exhaustion, reverb, cold recovery and cold effect steps in that
 * order, and ends with CheckEffectQueue. The stats live on the player's stats object and are read
 * and written through the Current properties, while the timers that pace each effect are fields
 * here. _effectQueue is shared by these steps, which add or remove their own entry, and its first
 * entry chooses the stamina icons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TalneRex.Data;
using TPCamera;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.Rendering;

public class Exhaustion : MonoBehaviour
{
    [Header("Variable Max")]

    public float MaxExhaustion;
    public float MaxHunger;
    public float MaxCold;

    [Header("Exhaustion")]
    [Tooltip("Increase Exhaustion by second")]
    public float exIncreaseBySecond;

    [Tooltip("Exhaustion increase by every stamina descrase")]
    public float exIncreaseByStamina;

    [Tooltip(
        "When completely exhausted you will only gain this amount of stamina back of the max.")]
    public AnimationCurve exMaxStamina;

    [Tooltip(
        "The amount of time we wait to play the Exhaustion sound/animation and fx")]
    public AnimationCurve exEffectsPlayTime;

    [Tooltip(
        "Once the exhaustion goes under this threshold, stamina will wait less time to regen")]
    public float lowExThreshold;
    public string lowExThresholdDifficulty;
    public float lowExStaminaRecoverDelayAdd;
    public string lowExStaminaRecoverDelayAddDifficulty;
    public float midExStaminaRecoverDelayAdd;
    public string midExStaminaRecoverDelayAddDifficulty;
    public float lowExGetUpDelay;
    public float noExGetUpDelay;
    public string noExGetUpDelayDifficulty;
    public string lowExGetUpDelayDifficulty;
    public string highExGetUpDelayDifficulty;
    [Tooltip(
        "Once the exhaustion goes over this threshold, stamina will wait more time to regen")]
    public float highExThreshold;
    public string highExThresholdDifficulty;
    public float highExStaminaMod;
    public float highExStaminaRecoverDelayAdd;
    public string highExStaminaRecoverDelayAddDifficulty;

    public float highExGetUpDelay;

    public float _exhaustionDull;
    /// <summary>
    /// Used as a 0..1 blend: at 0 the steam breath keeps fullSize and fullSpeed, and at 1 it takes
    /// the exhaustion curve values (Mathf.Lerp clamps anything outside). It is also passed to the
    /// movement modifiers during cold shakes.
    /// </summary>
    public float _exhaustionResist;

    [Tooltip("Hunger rate the player's active skill adds")]
    public float activeSkillHunger;

    public PoolNames.MasterAudioGroupNames yawnSounds;

    [Tooltip("Debug Exhaustion slider for testing post effects")]
    [Range(0f, 100f)]
    public float debugExhaustion;

    [Header("Stamina")]

    public AnimationCurve heavyBreathingVolume;

    public PoolNames.MasterAudioSound idleBreath;
    public PoolNames.MasterAudioSound sprintBreath;
    public PoolNames.MasterAudioSound exhaustedBreath;
    public PoolNames.MasterAudioSound lowHealthBreath;

    public PlaySoundGroupContinuous playSoundGroupContinuous;
    public ParticleSystem steamBreath;

    [Range(0f, 1f)]
    public float idleBreathEventPercent;

    [Range(0f, 1f)]
    public float sprintBreathEventPercent;

    [Range(0f, 1f)]
    public float exhaustedBreathEventPercent;

    [Range(0f, 1f)]
    public float lowHealthBreathEventPercent;

    public AnimationCurve startSize;
    public AnimationCurve startSpeed;

    public float fullSize;
    public float fullSpeed;

    [Header("Health")]

    [Tooltip(
        "When under this threshold the screen will start to go black and white")]
    public Vector2 veryLowHealthThreshold;


    [Tooltip("The alpha of the health overlay based on current health.")]
    public AnimationCurve lowHealthOverlay;

    [Tooltip(
        "The amount to multiply the heart rate speed by based on current health.")]
    public AnimationCurve lowHealthHeartRateMultiplier;

    [Tooltip("The flash scales from 0 to this number depending on the damage taken")]
    public float healthOverlayFlashMax;

    [Tooltip(
        "When hit the flash intensity scales from this number to 1 based on the players health")]
    public AnimationCurve healthOverlayFlashIntensityMin;

    [Tooltip("How long the health flash Takes")]
    public float healthFlashTime;

    [Tooltip("The camera controller that controls the on hit behavior.")]
    public ThirdPersonCameraController onHitController;

    [Tooltip("The MasterAudio sound group to play when hit.")]
    public PoolNames.MasterAudioGroupNames onHitSounds;

    [Tooltip("Reduce the intensity of the health Warning over time")]
    public AnimationCurve lowHealthDim;

    [Tooltip("The amount of time between coughing")]
    public AnimationCurve injuredCoughTime;

    [Tooltip("Injured sounds volume")]
    public AnimationCurve injuredCoughVolume;

    [Tooltip("Injured cough sound")]
    public PoolNames.MasterAudioGroupNames injuredCough;
    //LowHealthLowPassAudio
    public AudioMixer gameMixer;
    public string resonanceName;
    public string cutoffName;
    public string DBName;

    public float cutoff;
    public float resonance;
    public float DB;

    public float _curCutoff;
    public float _curResonance;
    public float _curDB;

    public float _prevCutoff;
    public float _prevResonance;
    public float _prevDB;

    public bool _fadeDone;

    public float lowHealth01Cutoff;
    public float lowHealth01Resonance;
    public float lowHealth01Threshold;
    public float lowHealth01DB;

    public float lowHealth02Cutoff;
    public float lowHealth02Resonance;
    public float lowHealth02Threshold;
    public float lowHealth02DB;

    public float lowHealth03Cutoff;
    public float lowHealth03Resonance;
    public float lowHealth03Threshold;
    public float lowHealth03DB;

    public float lowHealthSnapshotMaxTime;
    public float lowHealthSnapshotFadeInTime;

    public float _lowHealthSnapshotTime;
    public float _lowHealthSnapshotFadeTime;
    public float _lowHealthSnapshotCurFadeTime;

    public LowHealthSnapshot _lowHealthSnapshot;

    [Header("Heartbeat")]

    [Tooltip("The default rate of the players heart beat.")]
    public AnimationCurve heartBeat;

    [Tooltip("Multiply the players heart rate by this amount.")]
    public float heartBeatMultiplier;
    public float minHeartBeatMultiplier;
    public float maxHeartBeatMultiplier;

    public float minHeartBeatVolume;
    public float heatBeatVolumeMultiplier;

    public PoolNames.MasterAudioGroupNames heartBeatSounds;

    public PoolNames.MasterAudioGroupNames heartBeatSoundsx15;

    public PoolNames.MasterAudioGroupNames heartBeatSoundsx2;

    //-------------- Hunger ------------//

    [Header("Hunger")]

    [Tooltip("Increase Hunger rate by second")]
    public float hungerIncreaseBySecond;

    [Tooltip("Hunger increase by every stamina descrase")]
    public float hungerIncreaseByStamina;

    [Tooltip(
        "The amount of time between hunger pains and loss of health")]
    public AnimationCurve hungerEffectTime;

    [Tooltip(
        "After hungerLoseHealthTime is reached this is the amount of time before the player actually gets 'hit'. This allows Post Fx to play, this should match the Effect animation curve in length")]
    public float hungerEffectWait;

    public AnimationCurve hungerEffectVolume;

    public string hungerMultiplierDifficulty;

    public float hungerMultiplier;

    public AnimationCurve hungerRecoverRateCurve;
    public float hungerRecoverDelay;
    public float _currentHungerRecoverDelay;

    [Tooltip("Once the hunger goes under this threshold, stamina/health regen will be faster")]
    public float lowHungerThreshold;
    public string lowHungerThresholdDifficulty;
    public float lowHungerStaminaRecoverRateAdd;
    public string lowHungerStaminaRecoverRateAddDifficulty;
    public float midHungerStaminaRecoverRateAdd;
    public string midHungerStaminaRecoverRateAddDifficulty;
    [Tooltip("Once the hunger goes over this threshold, stamina/health regen will be slower")]
    public float highHungerThreshold;
    public string highHungerThresholdDifficulty;
    public float highHungerStaminaRecoverRateAdd;
    public string highHungerStaminaRecoverRateAddDifficulty;

    public PoolNames.MasterAudioGroupNames hungerEffectSound;

    public float _hungerDull;
    /// <summary>
    /// Added to activeSkillHunger in the per-second hunger rise, so with both at 0 hunger does not
    /// rise over time.
    /// </summary>
    public float _hungerResist;

    [Tooltip("Debug Hunger slider for testing post effects")]
    [Range(0f, 100f)]
    public float debugHunger;

    //------------// Cold //-------------//
    [Header("Cold")]

    [Tooltip(
        "used this for environmental effects to reduce cold with a multiplier.")]
    public float coldDecreaseExternalMultiplier;

    [Tooltip(
        "used this for environmental effects to increase cold with a multiplier.")]
    public float coldIncreaseExternalMultiplier;

    public float difficultyMultiplier;
    public string difficultyMultiplierKey;

    [Tooltip("Increase Cold rate by second")]
    public float coldIncreaseBySecond;
    
    [Tooltip("The amount the weather effects cold")]
    public float coldWeatherAdd;

    [Tooltip("Over this threshold weather intensity starts to effet the player.")]
    public float coldWeatherThreshold;

    [Tooltip(
        "Coverage of the Frost based on Cold percent(1 in x axis is 100% cold")]
    public AnimationCurve m_FrostCoverage;

    [Tooltip(
        "The amount to shake the crosshair while cold. 1 is full shake.")]
    public AnimationCurve m_CrosshairAdd;

    [Tooltip(
        "Once the cold goes over this threshold, you will start losing health")]
    public float coldLoseHealthThreshold;

    [Tooltip(
        "The amount of health you lose at at each cold shake.")]
    public AnimationCurve coldLoseHealthAmount;

    [Tooltip(
        "If the players health is equal or below this, they won't lose health from cold.")]
    public float minHealthLoseThreshold;
    public string minHealthLoseThresholdDifficulty;

    [Tooltip(
        "The amount of time between cold shakes and loss of health")]
    public AnimationCurve coldLoseHealthTime;

    [Tooltip(
        "After coldLoseHealthTime is reached this is the amount of time before the player actually gets 'hit'. This allows Post Fx to play, this should match the coverage animation curve in length")]
    public float coldLoseHealthWait;

    public AnimationCurve coldLoseHealthCoverage;

    public PoolNames.MasterAudioGroupNames coldLoseHealthSound;

    public PoolNames.MasterAudioSound coldLoseHealthTone;
    public AnimationCurve coldFreezeLoopVolume;
    public PoolNames.MasterAudioSound coldFreezeLoop;

    public string coldLoseHealthDifficulty;
    public float coldLoseHealthMultiplier;
    public string coldRecoverDelayDifficulty;
    /// <summary>
    /// Seconds spent warm without a break. UpdateColdRecover clears it on the first frame the
    /// player is neither in a warm area nor in warm bounds, so recovery has to wait the full
    /// _coldRecoverDelay again.
    /// </summary>
    public float _coldCurrentDelayTimer;
    public float _coldRecoverDelay;
    public float _coldRecoverMax;
    public string coldRecoverMaxDifficulty;
    public float coldRecoverRate;
    public AnimationCurve coldRecoverRateCurve;
    public float _buffOnlyColdThreshold;
    public string buffOnlyColdThresholdDifficulty;

    public PoolNames.MasterAudioSound coldRegenSound;
    public bool _coldRegenSoundPlaying;

    public string exhaustionMultiplierDifficulty;
    public float exhaustionMultiplier;
    public AnimationCurve exhaustionRecoverRateCurve;
    public float exhaustionRecoverDelay;
    public float _currentExhaustionRecoverDelay;

    public string buffOnlySurvivalDifficulty;
    public bool buffOnlySurvival;

    public float _coldDull;
    /// <summary>
    /// Scales the cold gain through ColdResist (0 stops the per-second rise) and is subtracted from
    /// the cold percent when PlayColdEffect paces its shake timer.
    /// </summary>
    public float _coldResist;

    //-----------Poison-----------//
    [Header("Poison")]
    public float poisonTimer;
    public float poisonCoughTime;
    public float _poisonCoughTimer;


    [Tooltip("Debug Cold slider for testing post effects")]
    [Range(0f, 100f)]
    public float debugCold;

    [Header("Weather Reaction")]

    [Tooltip(
        "When the weather gets bad over this threshold the player will put her arm up to block her face.")]
    public float weatherReactionThreshold;

    //-------------- Effect Queue ------------//

    [Header("Effect Queue")]

    public float effectQueueWaitTime;
    public float warmAnimationWaitTime;
    public float warmAnimationWaitToStart;
    public float warmAnimationForceExitThreshold;

    public float _timeSinceLastWarmAnimation;
    public float _curWarmAnimationWaitToStart;
    /// <summary>
    /// Frame number of the latest InWarmBounds call; 0 means it has never fired, and
    /// UpdateColdRecover treats that as not warm.
    /// </summary>
    public int _warmFrameCurrentFrameCount;

    [Header("Wind Arm")]
    [Tooltip("SHould we allow wind arm")]
    public bool toggleWindArm;

    //------------ UI -----------//
    [Header("UI")]

    public TalneRex.Data.LinkBool linkDataColdPrompt;
    public TalneRex.Data.LinkBool linkDataHungerPrompt;
    public TalneRex.Data.LinkBool linkDataExhaustionPrompt;

    //-------------- Enums -------------//
    public enum ExEffects
    {
        /// <summary>
        /// Kinds of entries in _effectQueue; the order of the queue, not of this enum, decides
        /// which one drives the icons.
        /// </summary>
        Exhaustion,
        Hunger,
        Cold,
        Health,
        Poison
    }

    /// <summary>
    /// Kept in _lowHealthSnapshot by ChangeLowHealthSnapshot, which stores the fade time along with
    /// it.
    /// </summary>
    public enum LowHealthSnapshot
    {
        NONE,
        ONE,
        TWO,
        THREE
    };

    //-------- Cold --------///
    public float _coldLoseHealthTimer;
    /// <summary>
    /// Seconds since the last shake ended, counted while _coldLoseHealthEffectPlaying is set. Once
    /// it reaches coldLoseHealthWait the shake costs health. The shakes themselves are paced by
    /// _coldLoseHealthTimer, which PlayColdEffect wraps to 0 at the last key of coldLoseHealthTime.
    /// </summary>
    public float _coldWaitTimer;
    /// <summary>
    /// True between a finished shake and the health loss that follows it once coldLoseHealthWait
    /// has passed.
    /// </summary>
    public bool _coldLoseHealthEffectPlaying;

    //-------- Hunger ---------//
    public float _hungerTimer;
    public float _hungerWaitTimer;
    public bool _hungerEffectPlaying;

    //-------- Exhaustion -------//
    public float _coughTimer;

    /// <summary>
    /// Seconds since the last exhaustion effect. It is cleared whenever exhaustion drops below
    /// highExThreshold, so each new high spell waits a full exEffectsPlayTime before its first
    /// yawn.
    /// </summary>
    public float _exEffectsTimer;

    //--------- Effects ----------//
    public float _effectQueueTimer;
    /// <summary>
    /// While set, exhaustion rises by exIncreaseBySecond each second and its recover delay is held
    /// full, so no recovery starts until this is cleared and the delay has then run out.
    /// </summary>
    public bool _increaseOverTime;
    public float coldStartCoverage;

    //-------- Heart Rate -------//
    public float _heartIntensity;
    /// <summary>
    /// Seconds since the last heartbeat pulse in HeartBeat.
    /// </summary>
    public float _heartRateTimer;

    //--------- Health ---------//
    public bool _healthFlash;
    public float _healthFlashTimer;
    public float _lowHealthDimTimer;

    private Action<float, float> _onHeartBeat
        ;

    //--------- Source ---------//
    public UIManager _uiManager;
    public Player _player;
    public PlayerData _playerData;
    public WeatherManager _weatherMgr;

    public float _currentStamina;

    //-------- Audio  -------//
    public PlaySoundResult _coldFreezeLoop;

    public CameraEffectsManager _cameraEffectsMgr;
    /// <summary>
    /// Active effects in the order they started; only index 0 drives CheckEffectQueue. Each step
    /// adds its entry only once, guarded by Contains, and List.Remove does nothing when the entry
    /// is absent.
    /// </summary>
    public List<ExEffects> _effectQueue;

    /// <summary>
    /// Last rounded hunger sent to the UI reverb, so the reverb is updated only when the
    /// whole-number value changes; lastExhaustion does the same for exhaustion.
    /// </summary>
    public int lastHunger;

    public float _promptThresholdReduce;

    public int lastExhaustion;
    public float newVolume;



    /// <summary>
    /// Holds the health lost in the last health change, or the amount taken by a cold hit that
    /// stopped at minHealthLoseThreshold; a rise in health makes it negative.
    /// </summary>
    public float _healthLost;
    public float _healthFlashIntensity;
    public float _curHealth;

    //------ Health ---------//
    public float healthOverlayIntensity;



    /// <summary>
    /// Adds and removes handlers on _onHeartBeat; Start subscribes OnHeartBeat here and OnDestroy
    /// removes it.
    /// </summary>
    public event Action<float, float> onHeartBeat
    {
        add { _onHeartBeat += value; }
        remove { _onHeartBeat -= value; }
    }

    public float ExhaustionDull
    {
        get => _exhaustionDull;
        set => _exhaustionDull = value;
    }

    public float ExhaustionResist
    {
        get => _exhaustionResist;
        set => _exhaustionResist = value;
    }

    public float HungerDull
    {
        get => _hungerDull;
        set => _hungerDull = value;
    }

    public float HungerResist
    {
        get => _hungerResist;
        set => _hungerResist = value;
    }

    public float ColdDull
    {
        get => _coldDull;
        set => _coldDull = value;
    }

    public float ColdResist
    {
        get => _coldResist;
        set => _coldResist = value;
    }

    /// <summary>
    /// Exposes the exhaustion effect timer rather than the stat; HungerEffect and ColdEffect do the
    /// same for their own timers.
    /// </summary>
    public float ExhaustionEffect => _exEffectsTimer;

    /// <summary>
    /// Reads and writes the player's stats object directly, so changes made here show up wherever
    /// those stats are read; CurrentHunger and CurrentCold work the same way.
    /// </summary>
    public float CurrentExhaustion
    {
        get => _player.stats.current.exhaustion;
        set => _player.stats.current.exhaustion = value;
    }

    public float HungerEffect => _hungerTimer;

    public float CurrentHunger
    {
        get => _player.stats.current.hunger;
        set => _player.stats.current.hunger = value;
    }

    public float ColdEffect => _coldLoseHealthTimer;

    public float CurrentCold
    {
        get => _player.stats.current.cold;
        set => _player.stats.current.cold = value;
    }

    public bool IncreaseOverTime
    {
        get { return _increaseOverTime; }
        set { _increaseOverTime = value; }
    }

    public void OnValidate()
    {
    }

    public void Reset()
    {
    }

    /// <summary>
    /// The order matters: the player, its stats, the managers and _effectQueue must exist before
    /// Init runs and before the handlers that use them are attached. The fire handler is attached
    /// only if the player has a fire. SetPlayerWind runs last and refills stamina; a refill is a
    /// rise, so OnStaminaChange adds no exhaustion for it.
    /// </summary>
    public void Start()
    {
        gameMixer = Globals.Instance.audioMixer;
        _player = GetComponentInParent<Player>();
        _playerData = _player.PlayerData;
        _uiManager = UIManager.Instance;
        _weatherMgr = FindObjectOfType<WeatherManager>();
        _cameraEffectsMgr = FindObjectOfType<CameraEffectsManager>();
        _effectQueue = new List<ExEffects>();
        Init();

        onHeartBeat += OnHeartBeat;
        _player.stats.current.health.OnValueChange += OnHealthChange;
        _player.stats.current.stamina.OnValueChange += OnStaminaChange;
        if (_player.GetFire() != null)
            _player.GetFire().InWarmBoundsUpdate += InWarmBounds;

        SetPlayerWind();
    }

    /// <summary>
    /// Clears every effect timer and flag so the effects start from rest, and forces onHitSounds to
    /// the damaged group whatever the inspector holds. Calling it mid-game cancels any shake,
    /// hunger effect or flash in progress, but it leaves the stats and _effectQueue as they are.
    /// </summary>
    public void Init()
    {
        _coldLoseHealthTimer = 0;
        _coldWaitTimer = 0;
        _coldLoseHealthEffectPlaying = false;
        _hungerTimer = 0;
        _hungerWaitTimer = 0;
        _hungerEffectPlaying = false;
        _coughTimer = 0;
        _exEffectsTimer = 0;
        _effectQueueTimer = 0;
        _heartIntensity = 0;
        _heartRateTimer = 0;
        _healthFlash = false;
        _healthFlashTimer = 0;
        _lowHealthDimTimer = 0;
        _exEffectsTimer = 0;

        onHitSounds = PoolNames.MasterAudioGroupNames.NG_PlayerDamagedGROUP;
    }

    /// <summary>
    /// Keeps the steam breath at the mouth, with its size and speed blended between full and the
    /// exhaustion curves by _exhaustionResist, and makes the cold freeze loop follow the head.
    /// Example: exhaustion 40 evaluates the curves at 0.4, and with _exhaustionResist 0.25 the size
    /// sits a quarter of the way from fullSize to that curve value.
    /// </summary>
    public void PassiveOnPostUpdate(PassiveSystem inPassiveSystem)
    {
        if (steamBreath.isPlaying)
        {
            steamBreath.gameObject.transform.position =
                _player.body.mouth.transform.position;

            float start = startSize.Evaluate(CurrentExhaustion / 100);
            float startS = startSpeed.Evaluate(CurrentExhaustion / 100);

            steamBreath.startSize = Mathf.Lerp(fullSize, start, _exhaustionResist);
            steamBreath.startSpeed = Mathf.Lerp(fullSpeed, startS, _exhaustionResist);
        }

        if (_coldFreezeLoop != null)
        {
            if (_coldFreezeLoop.SoundPlayed)
            {
                Transform bip3 = _player.Animator.GetBoneTransform(HumanBodyBones.Head);
                Transform bip1 = _player.Animator.GetBoneTransform(HumanBodyBones.Hips);
                // Points from the hips to the head, so the loop's emitter faces along the spine;
                // the Slerp with factor Time.deltaTime turns it only part of the way each frame.
                var lookrotation = Quaternion.LookRotation(bip3.position - bip1.position);

                _coldFreezeLoop.ActingVariation.transform.rotation = Quaternion.Slerp(
                    _coldFreezeLoop.ActingVariation.transform.rotation, lookrotation,
                    1f * Time.deltaTime);

                _coldFreezeLoop.ActingVariation.transform.position = bip3.position;
            }
            else
            {
                // Drops the reference once the sound has stopped, so this block does no more work
                // until a new loop is assigned.
                _coldFreezeLoop = null;
            }
        }
    }

    public void OnDestroy()
    {
        onHeartBeat -= OnHeartBeat;
    }

    /// <summary>
    /// Cold effects start only once cold reaches the time of the first key of m_CrosshairAdd, so
    /// that curve needs at least one key. The vignette strength is the curve evaluated at the raw
    /// cold value, and PlayColdEffect then advances the shake.
    /// </summary>
    public void ExtraColdEffects()
    {
        if (_player.stats.current.cold.value >= m_CrosshairAdd.keys[0].time)
        {
            _cameraEffectsMgr.ModifyVignetteRendering(m_CrosshairAdd.Evaluate(CurrentCold),true);

            PlayColdEffect();
        }
    }

    /// <summary>
    /// Cold never costs health at or below minHealthLoseThreshold. When the damage from
    /// coldLoseHealthAmount at the cold percent exceeds current health, health is set straight to
    /// the threshold instead. Example: with threshold 10, health 25 and damage 30, _healthLost
    /// becomes 15 and health ends at 10; health 50 with damage 5 ends at 45.
    /// </summary>
    public void ColdLoseHealth()
    {
        if (_player.stats.current.health.value > minHealthLoseThreshold)
        {
            if (coldLoseHealthAmount.Evaluate(_player.stats.current.cold.percent) >
                (float)_player.stats.current.health)
            {
                //We need to get the actual amount of health lost per co based on the difference
                //between the current health and the threshold. This allows us to stop going past
                //the health threshold (default is 10).
                _healthLost = _player.stats.current.health.value -
                    minHealthLoseThreshold;

                _player.stats.current.health.value -= _healthLost;
            }
            else
            {
                _player.stats.Health -=
                    coldLoseHealthAmount.Evaluate(_player.stats.current.cold.percent);
            }
        }
    }

    /// <summary>
    /// Runs every frame that cold is at or above the first m_CrosshairAdd key. At the start of a
    /// shake (timer 0) it resets the motion blur, sets the heart intensity from the cold fraction,
    /// and turns on steam breath and frost. The timer then grows by deltaTime times
    /// coldLoseHealthAmount at (cold percent minus _coldResist) times 4 and wraps to 0 at the last
    /// key of coldLoseHealthTime. Example: a curve value of 0.5 and a last key of 2 give 2 per
    /// second, so one shake lasts about a second.
    /// </summary>
    public void PlayColdEffect()
    {
        if (_coldLoseHealthTimer == 0)
        {
            _cameraEffectsMgr.SetMotionBlurEffectValue(_coldLoseHealthTimer);
            _heartIntensity =
                Mathf.Lerp(0, heartBeatMultiplier,
                    (CurrentCold * 0.01f));

            ToggleSteamBreathParticle(true);
            _cameraEffectsMgr.ModifyFrostRendering(true);
        }

        _player
            .moveSettings.ApplyModifiers(_exhaustionResist, false);

        if (_coldLoseHealthTimer >= coldLoseHealthTime.keys[coldLoseHealthTime.length - 1].time)
        {
            _coldLoseHealthTimer = 0;
            _player.moveSettings.ApplyModifiers(_exhaustionResist, true);
        }
        else
        {
            _coldLoseHealthTimer +=
                Time.deltaTime * coldLoseHealthAmount.Evaluate(_player.stats.current.cold.percent - _coldResist) *
                4f;
        }


        // Frost coverage follows the shake's progress through coldLoseHealthCoverage, so the frost
        // animation spans exactly one shake.
        _cameraEffectsMgr.SetFrostRendering(coldLoseHealthCoverage.Evaluate(_coldLoseHealthTimer));
    }

    public void ChangeStaminaRecoverIcons(bool slowOn, bool fastOn, bool normalOn)
    {
    }

    /// <summary>
    /// Order matters within a frame: the stats rise first, so the effect steps see this frame's
    /// values; cold recovery runs before the cold effects; and CheckEffectQueue runs last, so it
    /// sees every entry this Update added or removed. The stat rise is skipped while the player has
    /// no move settings.
    /// </summary>
    public void Update()
    {
        if (_player.moveSettings != null)
        {
            UpdateStatPerTimeAmount();
        }


        UpdateCoughingSoundAndAnim();
        UpdateBreathingVolumeAndPitch();
        HeartBeat();
        UpdateExhaustionEffects();

        // Sent only when the rounded value changes. Example: hunger moving from 41.4 to 41.6
        // changes the rounded value from 41 to 42 and triggers one update.
        if (lastHunger != Mathf.RoundToInt(CurrentHunger))
        {
            _uiManager
                .UpdateHungerAudioReverb(Mathf.RoundToInt(CurrentHunger));

            lastHunger = Mathf.RoundToInt(CurrentHunger);
        }

        if (lastExhaustion != Mathf.RoundToInt(CurrentExhaustion))
        {
            _uiManager.UpdateExhaustionAudioReverb(Mathf.RoundToInt(CurrentExhaustion));

            lastExhaustion = Mathf.RoundToInt(CurrentExhaustion);
        }

        UpdateColdRecover();
        UpdateColdEffects();
        CheckEffectQueue();
    }

    // A fire's warm bounds hold the player this frame.
    public void InWarmBounds(float inDeltaTime)
    {
        // Storing the frame instead of a flag lets UpdateColdRecover notice when the calls stop,
        // with no reset needed when the player leaves the bounds.
        _warmFrameCurrentFrameCount = Time.frameCount;
    }

    // In a warm place, a warm area (its cold multiplier below 1) or a fire's warm bounds, the player warms: the area's own
    // warming at once, and once warm for the recover delay the cold recovers at the recover rate.
    public void UpdateColdRecover()
    {
        bool warmArea = SyntaxHolder.coldIncreaseMultiplier < 1f;
        // Warm bounds count when InWarmBounds ran this frame or the one before. Example: a call on
        // frame 100 keeps frames 100 and 101 warm, and on frame 102 the player is no longer in
        // warm bounds.
        bool warmBounds = _warmFrameCurrentFrameCount > 0 && Time.frameCount - _warmFrameCurrentFrameCount <= 1;
        if (!warmArea && !warmBounds)
        {
            _coldCurrentDelayTimer = 0f;
            return;
        }

        // Only a warm area cools the player at once, by SyntaxHolder.coldDecreaseBySecond; a fire
        // alone cools only after the delay below.
        if (warmArea)
            CurrentCold -= SyntaxHolder.coldDecreaseBySecond * Time.deltaTime;

        _coldCurrentDelayTimer += Time.deltaTime;
        // Once the player has stayed warm for _coldRecoverDelay seconds, cold falls at
        // coldRecoverRate scaled by coldRecoverRateCurve at the cold percent, so the speed of
        // recovery depends on how cold the player is.
        if (_coldCurrentDelayTimer >= _coldRecoverDelay)
            CurrentCold -= coldRecoverRate * coldRecoverRateCurve.Evaluate(_player.stats.current.cold.percent) * Time.deltaTime;
    }

    // Cold shakes the player (ExtraColdEffects); past the lose-health threshold each shake, once it has run its course and
    // the wait after it has passed, costs health.
    public void UpdateColdEffects()
    {
        // Captured before ExtraColdEffects may advance the timer. If the timer comes back smaller,
        // PlayColdEffect wrapped it, which means a shake has just finished.
        float shakeTime = _coldLoseHealthTimer;
        ExtraColdEffects();

        // Below the threshold shakes still play but cost no health, and any pending hit is
        // cancelled.
        if (CurrentCold < coldLoseHealthThreshold)
        {
            _effectQueue.Remove(ExEffects.Cold);
            _coldLoseHealthEffectPlaying = false;
            return;
        }

        if (!_effectQueue.Contains(ExEffects.Cold))
            _effectQueue.Add(ExEffects.Cold);

        // A finished shake starts a wait of coldLoseHealthWait seconds, and health is lost only
        // after that wait, and only if cold is still past the threshold.
        if (_coldLoseHealthTimer < shakeTime)
        {
            _coldLoseHealthEffectPlaying = true;
            _coldWaitTimer = 0f;
        }

        if (_coldLoseHealthEffectPlaying)
        {
            _coldWaitTimer += Time.deltaTime;
            if (_coldWaitTimer >= coldLoseHealthWait)
            {
                _coldLoseHealthEffectPlaying = false;
                ColdLoseHealth();
            }
        }
    }

    public void UpdateStatPerTimeAmount()
    {
        // The threshold is compared with the player's cold value, not with the weather. At or
        // below it only the base rate applies; above it, weather intensity times coldWeatherAdd is
        // added. Both branches scale by ColdResist, SyntaxHolder.coldIncreaseMultiplier and a
        // random factor between coldLoseHealthMultiplier and that value plus an offset within
        // ±0.5. Example: a multiplier of 1 with an offset of -0.3 gives a factor between 0.7 and
        // 1.
        if (_player.stats.current.cold.value <= coldWeatherThreshold)
        {
            _player.stats.Cold += (coldIncreaseBySecond * Time.deltaTime) * ColdResist * SyntaxHolder.coldIncreaseMultiplier *
                (UnityEngine.Random.Range(coldLoseHealthMultiplier,
                    coldLoseHealthMultiplier +
                    UnityEngine.Random.Range(-0.5f, 0.5f)));
        }
        else
        {
            _player.stats.Cold += (coldIncreaseBySecond * Time.deltaTime
                                  + _weatherMgr.WeatherIntensity
                                  * coldWeatherAdd
                                  * Time.deltaTime) * ColdResist * SyntaxHolder.coldIncreaseMultiplier *
                (UnityEngine.Random.Range(coldLoseHealthMultiplier,
                    coldLoseHealthMultiplier +
                    UnityEngine.Random.Range(-0.5f, 0.5f)));
        }

        // Hunger rises at hungerIncreaseBySecond scaled by HungerResist plus activeSkillHunger,
        // and by hungerMultiplier plus a 0..1 term from exhaustion jittered by ±10. Mathf.Lerp
        // clamps that term: exhaustion 50 with +5 gives 0.55, and exhaustion 95 with +10 gives 1,
        // not 1.05.
        _player.stats.Hunger = _player.stats.Hunger +
            (hungerIncreaseBySecond * Time.deltaTime) * (HungerResist +
                activeSkillHunger) *
            (hungerMultiplier +
                Mathf.Lerp(0, 1,
                    (CurrentExhaustion + UnityEngine.Random.Range(-10f, 10f)) * 0.01f));
    }

    /// <summary>
    /// Refills stamina to its current maximum.
    /// </summary>
    public void SetPlayerWind()
    {
        _player.stats.Stamina = _player.stats.current.stamina.max;
    }

    /// <summary>
    /// Only the oldest active effect chooses the icons. Health and Poison have no case, so if one
    /// of them comes first the icons stay as they were. With the queue empty the normal icons are
    /// shown and the animations are forced to exit.
    /// </summary>
    public void CheckEffectQueue()
    {
        //If there is no effects alive at the moment, set the clip to normal
        if (_effectQueue.Count <= 0)
        {
            ChangeStaminaModIcons(false, false, true);
            ChangeStaminaRecoverIcons(false, false, true);

            ForceExitAnimations();
        }
        else
        {
            ExEffects curEffect = _effectQueue[0];

            switch (curEffect)
            {
                case ExEffects.Exhaustion:
                    ChangeStaminaModIcons(false, false, false);
                    ChangeStaminaRecoverIcons(false, true, false);

                    break;

                case ExEffects.Hunger:
                    ChangeStaminaRecoverIcons(false, false, false);
                    ChangeStaminaModIcons(false, true, false);

                    break;

                case ExEffects.Cold:
                    ChangeStaminaRecoverIcons(false, false, false);
                    ChangeStaminaModIcons(true, false, false);

                    break;
            }
        }
    }

    public void ForceExitAnimations()
    {
    }

    public void ChangeStaminaModIcons(bool lowOn, bool highOn, bool normalOn)
    {
    }

    // Effort raises exhaustion (OnStaminaChange); at rest, once the recover delay has passed, it falls at the recover rate.
    // Past the high threshold the exhaustion effects play every exEffectsPlayTime seconds.
    public void UpdateExhaustionEffects()
    {
        // The branches exclude each other. While increasing, the delay is refilled; otherwise the
        // delay counts down first, and exhaustion falls only after it has run out. The fall rate
        // is exhaustionRecoverRateCurve at the exhaustion fraction, so exhaustion 80 evaluates the
        // curve at 0.8.
        if (_increaseOverTime)
        {
            CurrentExhaustion += exIncreaseBySecond * Time.deltaTime;
            _currentExhaustionRecoverDelay = exhaustionRecoverDelay;
        }
        else if (_currentExhaustionRecoverDelay > 0f)
        {
            _currentExhaustionRecoverDelay -= Time.deltaTime;
        }
        else if (CurrentExhaustion > 0f)
        {
            CurrentExhaustion -= exhaustionRecoverRateCurve.Evaluate(CurrentExhaustion * 0.01f) * Time.deltaTime;
        }

        // The > 0 check stops a highExThreshold of 0 from treating zero exhaustion as high.
        if (CurrentExhaustion >= highExThreshold && CurrentExhaustion > 0f)
        {
            if (!_effectQueue.Contains(ExEffects.Exhaustion))
                _effectQueue.Add(ExEffects.Exhaustion);

            _exEffectsTimer += Time.deltaTime;
            // The interval between effects is exEffectsPlayTime at the exhaustion fraction, so a
            // curve that falls as exhaustion rises plays them more often the more tired the player
            // is.
            if (_exEffectsTimer >= exEffectsPlayTime.Evaluate(CurrentExhaustion * 0.01f))
            {
                _exEffectsTimer = 0f;
                PlayExhaustion();
            }
        }
        else
        {
            _effectQueue.Remove(ExEffects.Exhaustion);
            _exEffectsTimer = 0f;
        }
    }

    /// <summary>
    /// Starts or stops the particle only when its state differs, so calling it every frame does not
    /// restart the emission.
    /// </summary>
    public void ToggleSteamBreathParticle(bool inToggle)
    {
        if (inToggle && !steamBreath.isPlaying)
        {
            steamBreath.Play();
        }
        else if (inToggle == false && steamBreath.isPlaying)
        {
            steamBreath.Stop();
        }
    }

    public void PlayPlayerSteamBreathParticle()
    {
        if (!steamBreath.isPlaying)
        {
            steamBreath.Play();
        }
    }

    /// <summary>
    /// While the particle is playing, each call grows the root's size by 0.001 and its speed by
    /// 0.01 as long as they are below fullSize and fullSpeed. PlayExhaustion calls this once per
    /// effect, so the growth happens per effect rather than per frame. When the particle is
    /// stopped, the call starts it and sets every system in the hierarchy, the root included, to
    /// zero size and speed.
    /// </summary>
    public void PlayFullSizeSteamBreathParticle()
    {
        if (steamBreath.isPlaying)
        {
            if (steamBreath.startSize < fullSize)
            {
                steamBreath.startSize += 0.001f;
            }

            if (steamBreath.startSpeed < fullSpeed)
            {
                steamBreath.startSpeed += 0.01f;
            }

            return;
        }

        PlayPlayerSteamBreathParticle();

        float start = 0f;
        float startS = 0f;

        foreach (ParticleSystem system in steamBreath.GetComponentsInChildren<ParticleSystem>())
        {
            system.startSize = start;

            system.startSpeed = startS;
        }
    }

    /// <summary>
    /// Returns true only when the player is grounded, is not starting a jump, and has every
    /// actionBlocking value at 0 or below; an empty list blocks nothing. AllowPromptWindow applies
    /// the same checks.
    /// </summary>
    public bool AllowExhaustionAnimation()
    {
        if (!_player.state.onGround)
        {
            return false;
        }

        //We check jump speed becuase of the crest; it poses a possibility for a highFall
        //state to occur
        if (_player.moveSettings.jumpStart > 0f)
        {
            return false;
        }

        //CHECKS FOR PLAYER ACTION
        for (var i = 0; i < _player.body.actionBlocking.Count; i++)
        {
            if (_player.body.actionBlocking[i].value > 0)
            {
                return false;
            }
        }

        return true;
    }

    public bool AllowPromptWindow()
    {
        if (!_player.state.onGround)
        {
            return false;
        }

        //We check jump speed becuase of the crest; it poses a possibility for a highFall
        //state to occur
        if (_player.moveSettings.jumpStart > 0f)
        {
            return false;
        }

        //CHECKS FOR PLAYER ACTION
        for (var i = 0; i < _player.body.actionBlocking.Count; i++)
        {
            if (_player.body.actionBlocking[i].value > 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Plays a yawn group at this transform and, if a steam particle is set, pushes the breath
    /// toward full size.
    /// </summary>
    public void PlayExhaustion()
    {
        MasterAudio.PlaySound3DAtTransform(yawnSounds.ToString(), transform);

        if (steamBreath != null)
            PlayFullSizeSteamBreathParticle();
    }

    // An injured or poisoned player coughs, the more often the lower the health.
    public void UpdateCoughingSoundAndAnim()
    {
        // Poison runs alongside injury, so both timers can fire in the same frame and give two
        // coughs. Coughing from poison stops once poisonTimer has counted down to zero or below.
        if (poisonTimer > 0f)
        {
            poisonTimer -= Time.deltaTime;
            _poisonCoughTimer += Time.deltaTime;
            if (_poisonCoughTimer >= poisonCoughTime)
            {
                _poisonCoughTimer = 0f;
                PlayCough();
            }
        }

        if (!_player.state.injured)
        {
            _coughTimer = 0f;
            return;
        }

        _coughTimer += Time.deltaTime;
        // The interval is injuredCoughTime at the health ratio. The timer is reset to 0 on every
        // frame the player is not injured, so each new injury waits a full interval before the
        // first cough.
        if (_coughTimer >= injuredCoughTime.Evaluate(_player.hpRatio))
        {
            _coughTimer = 0f;
            PlayCough();
        }
    }

    /// <summary>
    /// The volume is injuredCoughVolume at the health ratio; poison coughs use the same sound and
    /// the same volume.
    /// </summary>
    public void PlayCough()
    {
        MasterAudio.PlaySound3DAtTransform(injuredCough.ToString(), transform, injuredCoughVolume.Evaluate(_player.hpRatio));
    }

    // The breath heard follows the player's state, louder the less stamina is left.
    public void UpdateBreathingVolumeAndPitch()
    {
        // The volume uses the fraction of stamina spent: stamina at 25% evaluates the curve at
        // 0.75. It is stored even when there is no continuous player.
        newVolume = heavyBreathingVolume.Evaluate(1f - _player.stats.current.stamina.percent);

        if (playSoundGroupContinuous == null)
            return;

        // Priority: critical health first, then high exhaustion, then any stamina below full, and
        // idle breath otherwise.
        PoolNames.MasterAudioSound breath = _player.IsCritical() ? lowHealthBreath
            : CurrentExhaustion >= highExThreshold ? exhaustedBreath
            : _player.stats.current.stamina.percent < 1f ? sprintBreath
            : idleBreath;

        if (breath != null)
            playSoundGroupContinuous.ChangeSoundGroup(breath.group.ToString());
        playSoundGroupContinuous.ChangeVolume(newVolume);
    }

    // Stamina spent tires the player and makes them hungry; exhaustion only recovers a while after the last effort.
    public void OnStaminaChange(float inMaxStamina, float inCombinedMaxStamina, float inPrevious,
        float inCurrent)
    {
        // Only decreases count; a refill or regen gives used <= 0 and returns. Example: stamina
        // going from 60 to 50 with exIncreaseByStamina 0.5 and exhaustionMultiplier 2 adds 10
        // exhaustion.
        float used = inPrevious - inCurrent;
        if (used <= 0f)
            return;

        CurrentExhaustion += used * exIncreaseByStamina * exhaustionMultiplier;
        CurrentHunger += used * hungerIncreaseByStamina;
        _currentExhaustionRecoverDelay = exhaustionRecoverDelay;
    }

    /// <summary>
    /// A request for the snapshot that is already set is ignored, so repeated calls don't restart
    /// its fade time.
    /// </summary>
    public void ChangeLowHealthSnapshot(LowHealthSnapshot inLowHealthSnapshot,
        float inFadeTime = 0f)
    {
        if (_lowHealthSnapshot == inLowHealthSnapshot)
        {
            return;
        }

        _lowHealthSnapshotCurFadeTime = inFadeTime;
        _lowHealthSnapshot = inLowHealthSnapshot;
    }

    /// <summary>
    /// Health is scaled by 0.01 to a fraction. On a drop, the flash intensity blends from
    /// healthOverlayFlashMax toward healthOverlayFlashIntensityMin at that fraction, by the loss
    /// times 0.01. Example: a max of 2, a curve value of 1 and a loss of 20 give Lerp(2, 1, 0.2) =
    /// 1.8.
    /// </summary>
    public void OnHealthChange(float maxHealth, float prevHealth, float curHealth)
    {
        _healthLost = prevHealth - curHealth;

        _curHealth = curHealth * 0.01f;

        if (prevHealth > curHealth)
        {
            _healthFlashIntensity = Mathf.Lerp(healthOverlayFlashMax,
                healthOverlayFlashIntensityMin.Evaluate(_curHealth), _healthLost * 0.01f);
            //Reset these so we can calc
            _healthFlashTimer = 0f;
            _healthFlash = true;
            // Each hit moves the heartbeat group fields down one step: the x1.5 group becomes the
            // main group, and the x2 group takes the x1.5 slot.
            heartBeatSounds = heartBeatSoundsx15;
            heartBeatSoundsx15 = heartBeatSoundsx2;
            _cameraEffectsMgr.TriggerFlash(CameraEffectsManager.flashEffects.healthReaction);

            onHitController
                .PlayShake();
        }
    }

    public void OnHeartBeat(float curTime, float heartIntensity)
    {
    }

    /// <summary>
    /// Sets the hunger effect timer. The first positive time queues Hunger and removes Exhaustion,
    /// so Hunger leads the queue; UpdateExhaustionEffects adds Exhaustion back behind it on the
    /// next frame if exhaustion is still high. A time of 0 or below changes only the timer.
    /// </summary>
    public void SetHungerEffect(float time)
    {
        _hungerTimer = time;

        if (_hungerTimer > 0 && !_effectQueue.Contains(ExEffects.Hunger))
        {
            _effectQueue.Remove(ExEffects.Exhaustion);

            _effectQueue.Add(ExEffects.Hunger);
        }
    }

    /// <summary>
    /// Passes true as the second argument only when frost is not already enabled, and turns on the
    /// low health vignette in either case.
    /// </summary>
    public void SetColdFrost(float coverage)
    {
        if (_cameraEffectsMgr.IsFrostEnabled())
        {
            _cameraEffectsMgr.ModifyFrostRendering(coverage, false);
        }
        else
        {
            _cameraEffectsMgr.ModifyFrostRendering(coverage, true);
        }

        _cameraEffectsMgr.EnableLowHealthVignette();
    }

    public void SetHealthOverlay(float intensity)
    {
        healthOverlayIntensity = intensity;
    }

    public void HeartBeat()
    {
        // The multiplier is lowHealthHeartRateMultiplier evaluated at the raw health value, times
        // the raw cold value, clamped between the min and max multipliers. Above 1 the low health
        // vignette is enabled.
        heartBeatMultiplier =
            Mathf.Clamp(
                lowHealthHeartRateMultiplier.Evaluate(
                    _player.stats.Health) *
                _player.stats.Cold,
                minHeartBeatMultiplier, maxHeartBeatMultiplier);

        if (heartBeatMultiplier > 1)
        {
            _cameraEffectsMgr.EnableLowHealthVignette();
        }

        // An injured player, or health under minHealthLoseThreshold, cancels the hit flash on
        // every frame.
        if (_player.state.injured || _player.stats.current.health.value < minHealthLoseThreshold)
        {
            _healthFlash = false;
        }

        // Cycles from 0 to just over 1 in about two seconds, then restarts at 0.
        if (_lowHealthDimTimer > 1f)
        {
            _lowHealthDimTimer = 0f;
        }
        else
        {
            _lowHealthDimTimer += Time.deltaTime / 2;
        }

        // The flash lasts healthFlashTime seconds: the timer climbs by deltaTime divided by that
        // time and ends the flash once it passes 1.
        if (_healthFlash)
        {
            if (_healthFlashTimer > 1)
            {
                _healthFlash = false;
                _healthFlashTimer = 0;
            }
            else
            {
                _healthFlashTimer +=
                    Time.deltaTime / healthFlashTime;
            }
        }

        _heartRateTimer += Time.deltaTime;

        // Replaced every frame with a flat 0.4 curve, so the pulse interval below is 0.4 / 3,
        // about 0.133 seconds, at any health.
        heartBeat = AnimationCurve.Linear(0f, 0.4f, 1f, 0.4f);

        // When the interval has passed, the timer resets and ApplyCGLow runs for that frame; on
        // every other frame RemoveCGLow runs, so the effect shows once per pulse.
        if (heartBeat.Evaluate(_player.stats.Health * 0.01f) / 3f <=
            _heartRateTimer)
        {
            _heartRateTimer = 0f;
            _cameraEffectsMgr.ApplyCGLow();
        }
        else
        {
            _cameraEffectsMgr.RemoveCGLow();
        }
    }
}

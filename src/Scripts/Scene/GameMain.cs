/*
 * Keeps one GameMain alive across scene loads and uses it to start the game's managers, switch
 * between the menu, world and empty scenes, and drive the shared audio mixer, time scale, pause,
 * save, load and quit flows. Awake claims the singleton, reads the saved volume levels, builds the
 * level-to-dB curves, freezes time and marks a scene change as in progress. InitializeSubSystems
 * then starts each manager in turn and ends that first change by calling SceneLoaded itself. Every
 * later change goes from LoadScene through an Addressables load to SceneLoaded, which swaps the
 * GameMode component, applies the persistent-object rules, creates or restores world data and
 * raises onSceneLoaded. The static flags for pause, scene change and shutdown, and the two volume
 * levels, are shared by all callers. The time scale is the minimum of every owner's request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using InControl;
using TalneRex.Data;
using TalneRex.Manager;
using TalneRex.Streaming;
using TalneRex.Util;
using TalneRex.Util.Extended;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Audio;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

#pragma warning disable CS0067, CS0169, CS0414, CS0649
/// <summary>
/// Awake destroys any further GameMain, so code elsewhere reaches this instance through inst or
/// Inst.
/// </summary>
public class GameMain : MonoBehaviour
{
    #region MyRegion
    /// <summary>
    /// Set once in Awake; while it is non-null, every newly awoken GameMain destroys its own
    /// GameObject.
    /// </summary>
    public static GameMain inst;
    /// <summary>
    /// Checked after inst and set in the same Awake, so a later GameMain still destroys itself even
    /// if inst has since become null.
    /// </summary>
    public static bool alreadyCreate;
    /// <summary>
    /// Raised by InteralSave right after WorldLoader.Save, with the autosave flag of that save.
    /// </summary>
    public event Action<bool> onSaveGame;
    /// <summary>
    /// Read only in NewGame, where it is passed to LoadScene as the fade-out-sound flag for loading
    /// the world scene.
    /// </summary>
    [Tooltip("We want to start the game in menu scene")]
    public bool startInMenuMode;
    [Tooltip("What's the current game version")]
    public string m_GameVersion;
    /// <summary>
    /// Parsed with System.Version in Load, so it needs a form such as "1.2" or "1.2.3" or Load
    /// throws; a world save whose version is lower, e.g. "1.0.5" against "1.1", is respawned and
    /// its matching boss marked defeated.
    /// </summary>
    [Tooltip("If the save file game version is less than this, then we will do respawn event after loading.")]
    public string needRespawnVersion;
    public UnityEngine.UI.Text bossDefeatTimer;
    public DynamicTimeline demoEndCutscene;
    public float demoTime;
    public float _demoTimer;
    #endregion
    #region Scene Variable Declaration
    /// <summary>
    /// LoadScene compares a requested name with these: the menu name gives GameScene.Menu, the
    /// in-game name GameScene.World, and any other name, the empty one included, GameScene.Empty.
    /// </summary>
    public string m_MenuSceneName;
    public string m_InGameSceneName;
    public string emptySceneName;
    #endregion

    #region Audio Variable Declaration
    public Transform audioListener;
    /// <summary>
    /// Each group's exposed parameter, named by an AudioUtils constant, holds decibels; -80 is the
    /// value written for silence and as the start of every fade-in.
    /// </summary>
    public UnityEngine.Audio.AudioMixer gameMixer;
    /// <summary>
    /// These six curves are evaluated in GetVolumeFromDB with a dB input, so their time axis is
    /// decibels and their value a level; Awake builds the opposite mapping from their keys.
    /// </summary>
    public AnimationCurve masterVolumeToDBCurve;
    public AnimationCurve uiVolumeToDBCurve;
    public AnimationCurve cutsceneVolumeToDBCurve;
    public AnimationCurve environmentVolumeToDBCurve;
    public AnimationCurve characterVolumeToDBCurve;
    public AnimationCurve musicVolumeToDBCurve;
    /// <summary>
    /// Used by FadeOutAllAudio and FadeInAllAudio only when the call comes from pausing or
    /// resuming; otherwise the fades use level 0 and 1.5 seconds.
    /// </summary>
    public float pauseFadeOutTime;
    public float pauseFadeOutVolume;
    public float pauseFadeInTime;
    public AudioSource startSound;
    public float sceneFadeInTime;
    public float cutsceneHoldToSkipTime;
    #endregion

    #region Post Processing Variable Declaration
    public PostProcessProfileContainer[] postProcessProfiles;
    #endregion

    #region Game Managers Variable Declaration
    /// <summary>
    /// SceneLoaded reactivates both GameObjects on every scene load.
    /// </summary>
    public FirstUpdate firstUpdate;
    public LastUpdate lastUpdate;
    /// <summary>
    /// Prefabs instantiated in array order by InitializeSubSystems; each one's Init finishes before
    /// the next is created.
    /// </summary>
    public AbstractGameManager[] gameManagers;
    #endregion

    #region Miscellaneous Variable Declaration
    /// <summary>
    /// Appended to by AddToPersistentGameObjects; every entry is processed for the new scene type
    /// in SceneLoaded.
    /// </summary>
    public List<PersistentObject> persistentObjects;
    #endregion

    #region Scene Variable Declaration
    /// <summary>
    /// Invoked by LoadScene with the current and target scene before loading starts. Being a plain
    /// delegate field, an assignment replaces every handler.
    /// </summary>
    public Action<GameScene, GameScene> onSceneAboutToLoad;
    /// <summary>
    /// Invoked near the end of SceneLoaded after the mode and player are set up; QuitGame assigns
    /// it, which drops all other handlers.
    /// </summary>
    public Action<GameScene> onSceneLoaded;
    #endregion

    #region Main Variable Declaration

    /// <summary>
    /// Relayed from this component's Update, FixedUpdate and LateUpdate, so listeners run even when
    /// they are not MonoBehaviours; onLateUpdate only runs while a PlayerController exists.
    /// </summary>
    public Action onUpdate;
    public Action onFixedUpdate;
    public Action onLateUpdate;

    /// <summary>
    /// Written through CurrentMode so the old mode's ExitMode and the new mode's EnterMode are
    /// called.
    /// </summary>
    public GameMode _currentMode;

    /// <summary>
    /// Null until InitializeSubSystems fetches it from SingletonManager; SceneLoaded needs it for
    /// world scenes.
    /// </summary>
    public DataManager _dataManager;
    /// <summary>
    /// Taken with GetComponent, so UIManager must sit on this same GameObject; Pause, LoadScene and
    /// SceneLoaded use it.
    /// </summary>
    public UIManager _uiManager;
    #endregion

    #region Reload Variable Declaration
    /// <summary>
    /// Set together by Load and cleared together by NewGame; a non-null _reloadPlayerSave is what
    /// makes SceneLoaded restore data instead of starting a new game.
    /// </summary>
    public PlayerSave _reloadPlayerSave;
    public BossSave _reloadBossSave;
    public PrefsSave _reloadPrefsSave;
    public WorldSave _reloadWorldSave;
    #endregion

    #region Difficulty Variable Declaration
    /// <summary>
    /// Set by NewGame and passed to DataManager.NewGame when a world scene loads without a player
    /// save.
    /// </summary>
    public Difficulty _reloadDifficulty;
    #endregion

    #region Time Scale Variable Declaration
    /// <summary>
    /// One time-scale request per owner; Time.timeScale is always set to the smallest, e.g.
    /// requests 0.5 and 0 give 0, and removing the 0 gives 0.5.
    /// </summary>
    public Dictionary<MonoBehaviour, float> _timeScales;
    /// <summary>
    /// Scratch list for UpdateTimeScale, which cannot remove dictionary entries while enumerating
    /// them.
    /// </summary>
    public List<MonoBehaviour> _needRemove;
    #endregion

    #region Terrain Variable Declaration
    public InControlInputModule _inControlInputModule;
    public InControlInputModule InControlInputModule => this._inControlInputModule;

    public List<Terrain> _activeTerrains;
    public List<Terrain> ActiveTerrains => this._activeTerrains;
    #endregion

    #region Fade Audio Variable Declaration
    /// <summary>
    /// One in/out pair per mixer group; FadeAudioSetup stops both before starting either, so a
    /// group never has two fades writing its parameter at once.
    /// </summary>
    public Coroutine _fadeInAudio;
    public Coroutine _fadeOutAudio;
    public Coroutine _fadeInMusic;
    public Coroutine _fadeOutMusic;
    public Coroutine _fadeInCutscene;
    public Coroutine _fadeOutCutscene;
    public Coroutine _fadeInEnvironment;
    public Coroutine _fadeOutEnvironment;
    public Coroutine _fadeInCharacter;
    public Coroutine _fadeOutCharacter;
    public Coroutine _fadeInUI;
    public Coroutine _fadeOutUI;
    #endregion

    #region Audio Variable Declaration
    /// <summary>
    /// Filled by SetupInverseCurve in Awake with the swapped keys of the inspector curves;
    /// evaluated with a level to give dB in GetDBFromVolume.
    /// </summary>
    public AnimationCurve _musicDBToVolumeCurve;
    public AnimationCurve _cutsceneDBToVolumeCurve;
    public AnimationCurve _environmentDBToVolumeCurve;
    public AnimationCurve _characterDBToVolumeCurve;
    public AnimationCurve _masterDBToVolumeCurve;
    public AnimationCurve _uiDBToVolumeCurve;
    #endregion

    #region Mute Variable Declaration
    /// <summary>
    /// Read back by CheckForMute.
    /// </summary>
    public bool _muteMaster;
    public bool _muteMusic;
    public bool _muteCutscene;
    public bool _muteEnvironment;
    public bool _muteCharacter;
    public bool _muteUI;
    #endregion

    #region Volume Level Variable Declaration
    /// <summary>
    /// Static levels shared by every caller. They are loaded from PlayerPrefs in Awake (0.7 when
    /// the key is missing) or from a PrefsSave in Load, and fade-ins target them: music for the
    /// Music group, sfx for the other four.
    /// </summary>
    public static float _musicVolumeLevel;
    public static float _sfxVolumeLevel;
    #endregion

    #region Cutscene Variable Declaration
    public int _activeCutsceneCount;
    #endregion

    #region Echo Variable Declaration
    public bool _inEchoMode;
    #endregion

    #region Pause Variable Declaration
    /// <summary>
    /// Static so Paused can read it without the instance; Pause returns early when the requested
    /// state already equals it.
    /// </summary>
    public static bool _paused;
    #endregion

    #region Shutting Down Variable Declaration
    /// <summary>
    /// Set only once the empty scene for quitting has loaded; from then on Available is false and
    /// QuitGame does nothing.
    /// </summary>
    public static bool _shuttingDown;
    #endregion

    #region Change Scene Variable Declaration
    /// <summary>
    /// True from Awake until the first SceneLoaded, and from each LoadScene until its SceneLoaded;
    /// LoadScene refuses any request while it is set.
    /// </summary>
    public static bool _changingScene;
    #endregion

    #region Scene Variable Declaration
    /// <summary>
    /// _newScene is the target chosen by LoadScene; SceneLoaded copies it into _currentScene.
    /// </summary>
    public GameScene _newScene;
    public GameScene _currentScene;
    /// <summary>
    /// InteralSave sets this back to false at its end.
    /// </summary>
    public bool _displaySaveGameText;
    #endregion

    #region Miscellaneous Variable Declaration

    /// <summary>
    /// Forwards to CameraManager.inst, so it needs that manager to exist.
    /// </summary>
    public Camera MainCamera => CameraManager.inst.MainCamera;

    #endregion

    #region Fade Audio Function Declaration
    /// <summary>
    /// Fade out all audio. 1.5 second fade by default.
    /// </summary>
    public void FadeOutAllAudio(bool inPaused)
    {
        // Master is not touched. Through FadeAudio, each Out request sets the group's mixer value
        // at once to the dB of the end level, e.g. when paused the music group goes to
        // GetDBFromVolume(Music, pauseFadeOutVolume).
        this.FadeAudio(AudioType.Music, AudioFadeType.Out, inPaused ? this.pauseFadeOutVolume : 0f, inPaused ? this.pauseFadeOutTime : 1.5f);
        this.FadeAudio(AudioType.Cutscene, AudioFadeType.Out, inPaused ? this.pauseFadeOutVolume : 0f, inPaused ? this.pauseFadeOutTime : 1.5f);
        this.FadeAudio(AudioType.Environment, AudioFadeType.Out, inPaused ? this.pauseFadeOutVolume : 0f, inPaused ? this.pauseFadeOutTime : 1.5f);
        this.FadeAudio(AudioType.Character, AudioFadeType.Out, inPaused ? this.pauseFadeOutVolume : 0f, inPaused ? this.pauseFadeOutTime : 1.5f);
        this.FadeAudio(AudioType.UI, AudioFadeType.Out, inPaused ? this.pauseFadeOutVolume : 0f, inPaused ? this.pauseFadeOutTime : 1.5f);
    }
    /// <summary>
    /// Fade in all audio. 1.5 second fade by default.
    /// </summary>
    public void FadeInAllAudio(bool inWasPaused)
    {
        // Each group is restarted at -80 dB by FadeAudioSetup and ramped up to its stored level,
        // over pauseFadeInTime after a pause or 1.5 seconds otherwise.
        this.FadeAudio(AudioType.Music, AudioFadeType.In, GameMain._musicVolumeLevel, inWasPaused ? this.pauseFadeInTime : 1.5f);
        this.FadeAudio(AudioType.Cutscene, AudioFadeType.In, GameMain._sfxVolumeLevel, inWasPaused ? this.pauseFadeInTime : 1.5f);
        this.FadeAudio(AudioType.Environment, AudioFadeType.In, GameMain._sfxVolumeLevel, inWasPaused ? this.pauseFadeInTime : 1.5f);
        this.FadeAudio(AudioType.Character, AudioFadeType.In, GameMain._sfxVolumeLevel, inWasPaused ? this.pauseFadeInTime : 1.5f);
        this.FadeAudio(AudioType.UI, AudioFadeType.In, GameMain._sfxVolumeLevel, inWasPaused ? this.pauseFadeInTime : 1.5f);
    }
    /// <summary>
    /// Setup basic audio mixer fade data.
    /// </summary>
    public void FadeAudioSetup(AudioType inAudioType, AudioFadeType inFadeType, ref Coroutine inInFade, ref Coroutine inOutFade, string inParameter, float inFadeTime, float inEndVolume)
    {
        // Both fade fields are passed by ref, so the stopped coroutines are the group's current
        // ones and the newly started coroutine is written back for the next call to stop.
        if(inInFade != null)
            this.StopCoroutine(inInFade);
        if(inOutFade != null)
            this.StopCoroutine(inOutFade);
        switch(inFadeType)
        {
            case AudioFadeType.In:
                // The ramp always begins from silence, whatever the group played before, so
                // FadeInAudio reads -80 back as its start level.
                this.gameMixer.SetFloat(inParameter, -80f);
                inInFade = this.StartCoroutine(this.FadeInAudio(inAudioType, inParameter, inEndVolume, inFadeTime));
                break;
            case AudioFadeType.Out:
                float _startVolume = 0f;
                // Reads the present dB and turns it into a level. When inFadeTime is under
                // Mathf.Epsilon, the product with a start level of at most 1 also stays under
                // Epsilon, so FadeOutAudio takes its immediate branch.
                this.gameMixer.GetFloat(inParameter, out _startVolume);
                float _startDBToVolume = this.GetVolumeFromDB(inAudioType, _startVolume);
                inOutFade = this.StartCoroutine(this.FadeOutAudio(inAudioType, inParameter, inEndVolume, (inFadeTime < Mathf.Epsilon) ? (_startDBToVolume * inFadeTime) : inFadeTime));
                break;
        }
    }
    /// <summary>
    /// Setup audio mixer fade.
    /// </summary>
    public void FadeAudio(AudioType inAudioType, AudioFadeType inFadeType, float inEndVolume, float inFadeTime = 0f)
    {
        switch(inAudioType)
        {
            case AudioType.Master:
                // For every group an Out request is applied at once with the dB of inEndVolume;
                // only In requests go through FadeAudioSetup with that group's coroutine pair and
                // parameter. Types not listed do nothing.
                if(inFadeType == AudioFadeType.Out)
                {
                    this.gameMixer.SetFloat(AudioUtils.MasterVol, this.GetDBFromVolume(AudioType.Master, inEndVolume));
                    return;
                }
                this.FadeAudioSetup(AudioType.Master, inFadeType, ref this._fadeInAudio, ref this._fadeOutAudio, AudioUtils.MasterVol, inFadeTime, inEndVolume);
                return;
            case AudioType.Music:
                if(inFadeType == AudioFadeType.Out)
                {
                    this.gameMixer.SetFloat(AudioUtils.MusicVol, this.GetDBFromVolume(AudioType.Music, inEndVolume));
                    return;
                }
                this.FadeAudioSetup(AudioType.Music, inFadeType, ref this._fadeInMusic, ref this._fadeOutMusic, AudioUtils.MusicVol, inFadeTime, inEndVolume);
                return;
            case AudioType.Cutscene:
                if(inFadeType == AudioFadeType.Out)
                {
                    this.gameMixer.SetFloat(AudioUtils.CutsceneVol, this.GetDBFromVolume(AudioType.Cutscene, inEndVolume));
                    return;
                }
                this.FadeAudioSetup(AudioType.Cutscene, inFadeType, ref this._fadeInCutscene, ref this._fadeOutCutscene, AudioUtils.CutsceneVol, inFadeTime, inEndVolume);
                return;
            case AudioType.Environment:
                if(inFadeType == AudioFadeType.Out)
                {
                    this.gameMixer.SetFloat(AudioUtils.EnvironmentVol, this.GetDBFromVolume(AudioType.Environment, inEndVolume));
                    return;
                }
                this.FadeAudioSetup(AudioType.Environment, inFadeType, ref this._fadeInEnvironment, ref this._fadeOutEnvironment, AudioUtils.EnvironmentVol, inFadeTime, inEndVolume);
                return;
            case AudioType.Character:
                if(inFadeType == AudioFadeType.Out)
                {
                    this.gameMixer.SetFloat(AudioUtils.CharacterVol, this.GetDBFromVolume(AudioType.Character, inEndVolume));
                    return;
                }
                this.FadeAudioSetup(AudioType.Character, inFadeType, ref this._fadeInCharacter, ref this._fadeOutCharacter, AudioUtils.CharacterVol, inFadeTime, inEndVolume);
                return;
            case AudioType.UI:
                if(inFadeType == AudioFadeType.Out)
                {
                    this.gameMixer.SetFloat(AudioUtils.UIVol, this.GetDBFromVolume(AudioType.UI, inEndVolume));
                    return;
                }
                this.FadeAudioSetup(AudioType.UI, inFadeType, ref this._fadeInUI, ref this._fadeOutUI, AudioUtils.UIVol, inFadeTime, inEndVolume);
                return;
            default:
                return;
        }
    }
    /// <summary>
    /// Setup audio mixer mute.
    /// </summary>
    public void ToggleMute(AudioType inAudioType, bool inToggle)
    {
        // True writes -80 dB; false restores the dB of a stored level (Master and Music use the
        // music level, the other groups the sfx level). Only the mixer is written; the _mute flags
        // are left as they are.
        switch (inAudioType)
        {
            case AudioType.Master:
                this.gameMixer.SetFloat(AudioUtils.MasterVol, inToggle ? -80f : this.GetDBFromVolume(AudioType.Master, GameMain._musicVolumeLevel));
                return;
            case AudioType.Music:
                this.gameMixer.SetFloat(AudioUtils.MusicVol, inToggle ? -80f : this.GetDBFromVolume(AudioType.Music, GameMain._musicVolumeLevel));
                return;
            case AudioType.Cutscene:
                this.gameMixer.SetFloat(AudioUtils.CutsceneVol, inToggle ? -80f : this.GetDBFromVolume(AudioType.Cutscene, GameMain._sfxVolumeLevel));
                return;
            case AudioType.Environment:
                this.gameMixer.SetFloat(AudioUtils.EnvironmentVol, inToggle ? -80f : this.GetDBFromVolume(AudioType.Environment, GameMain._sfxVolumeLevel));
                return;
            case AudioType.Character:
                this.gameMixer.SetFloat(AudioUtils.CharacterVol, inToggle ? -80f : this.GetDBFromVolume(AudioType.Character, GameMain._sfxVolumeLevel));
                return;
            case AudioType.UI:
                this.gameMixer.SetFloat(AudioUtils.UIVol, inToggle ? -80f : this.GetDBFromVolume(AudioType.UI, GameMain._sfxVolumeLevel));
                return;
            default:
                return;
        }
    }
    /// <summary>
    /// Check the audio mixer mute.
    /// </summary>
    public bool CheckForMute(AudioType inAudioType)
    {
        // Returns the stored flag for the group; types not listed count as not muted.
        switch (inAudioType)
        {
            case AudioType.Master:
                return this._muteMaster;
            case AudioType.Music:
                return this._muteMusic;
            case AudioType.Cutscene:
                return this._muteCutscene;
            case AudioType.Environment:
                return this._muteEnvironment;
            case AudioType.Character:
                return this._muteCharacter;
            case AudioType.UI:
                return this._muteUI;
            default:
                return false;
        }
    }
    /// <summary>
    /// Transform volume to DB.
    /// </summary>
    public float GetDBFromVolume(AudioType inAudioType, float volume)
    {
        // Maps a level through the swapped curves built in Awake. Keys are copied exactly, so if
        // the inspector curve has keys at (-80 dB, 0) and (0 dB, 1), level 1 gives 0 dB and level
        // 0 gives -80. Types not listed give -80.
        switch (inAudioType)
        {
            case AudioType.Master:
                return this._masterDBToVolumeCurve.Evaluate(volume);
            case AudioType.Music:
                return this._musicDBToVolumeCurve.Evaluate(volume);
            case AudioType.Cutscene:
                return this._cutsceneDBToVolumeCurve.Evaluate(volume);
            case AudioType.Environment:
                return this._environmentDBToVolumeCurve.Evaluate(volume);
            case AudioType.Character:
                return this._characterDBToVolumeCurve.Evaluate(volume);
            case AudioType.UI:
                return this._uiDBToVolumeCurve.Evaluate(volume);
            default:
                return -80f;
        }
    }
    /// <summary>
    /// Transform DB to volume.
    /// </summary>
    public float GetVolumeFromDB(AudioType inAudioType, float db)
    {
        // Evaluates the inspector curves with a dB input to get a level; types not listed give 0.
        switch (inAudioType)
        {
            case AudioType.Master:
                return this.masterVolumeToDBCurve.Evaluate(db);
            case AudioType.Music:
                return this.musicVolumeToDBCurve.Evaluate(db);
            case AudioType.Cutscene:
                return this.cutsceneVolumeToDBCurve.Evaluate(db);
            case AudioType.Environment:
                return this.environmentVolumeToDBCurve.Evaluate(db);
            case AudioType.Character:
                return this.characterVolumeToDBCurve.Evaluate(db);
            case AudioType.UI:
                return this.uiVolumeToDBCurve.Evaluate(db);
            default:
                return 0f;
        }
    }
    /// <summary>
    /// Deal with the fade in audio.
    /// </summary>
    public IEnumerator FadeInAudio(AudioType inAudioType, string inParameter, float inEndVolume, float inFadeTime = 0f)
    {
        // A zero fade time sets the end level at once. Otherwise the per-second speed is the
        // distance from the level at -80 dB to the end, divided by the time; e.g. from 0 to 0.7
        // over 1.5 s is about 0.47 per second.
        if(inFadeTime < Mathf.Epsilon)
        {
            float _volumeToDB = this.GetDBFromVolume(inAudioType, inEndVolume);
            this.gameMixer.SetFloat(inParameter, _volumeToDB);
            yield break;
        }
        float _DBToVolume = this.GetVolumeFromDB(inAudioType, -80f);
        float _fadeSpeed = (inEndVolume - _DBToVolume) / inFadeTime;
        float _currentVol;
        this.gameMixer.GetFloat(inParameter, out _currentVol);
        // The start is read back from the mixer, which FadeAudioSetup has just set to -80, so the
        // ramp starts at the bottom of the curve.
        _currentVol = this.GetVolumeFromDB(inAudioType, _currentVol);
        while (_currentVol < inEndVolume)
        {
            // Scaled Time.deltaTime is used, so the ramp does not move while Time.timeScale is 0;
            // Pause removes its zero scale before calling FadeInAllAudio. The last write can land
            // slightly past inEndVolume.
            _currentVol += Time.deltaTime * _fadeSpeed;
            this.gameMixer.SetFloat(inParameter, this.GetDBFromVolume(inAudioType, _currentVol));
            yield return null;
        }
        yield break;
    }
    /// <summary>
    /// Deal with the fade out audio.
    /// </summary>
    public IEnumerator FadeOutAudio(AudioType inAudioType, string inParameter, float inEndVolume, float inFadeTime = 0f)
    {
        // Same scheme as FadeInAudio in the other direction: the speed is the current level's
        // distance to the end over the fade time, and each frame steps down until the level
        // reaches the end.
        if (inFadeTime < Mathf.Epsilon)
        {
            float _volumeToDB = this.GetDBFromVolume(inAudioType, inEndVolume);
            this.gameMixer.SetFloat(inParameter, _volumeToDB);
            yield break;
        }
        float _currentVol;
        this.gameMixer.GetFloat(inParameter, out _currentVol);
        _currentVol = this.GetVolumeFromDB(inAudioType, _currentVol);
        float _fadeSpeed = (_currentVol - inEndVolume) / inFadeTime;
        while (_currentVol > inEndVolume)
        {
            _currentVol -= Time.deltaTime * _fadeSpeed;
            this.gameMixer.SetFloat(inParameter, this.GetDBFromVolume(inAudioType, _currentVol));
            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// The volume level of music.
    /// </summary>
    public float MusicVolumeLevel
    {
        // Instance accessors over the static field, so every GameMain reader sees one value;
        // setting it writes neither the mixer nor PlayerPrefs.
        get
        {
            return GameMain._musicVolumeLevel;
        }
        set
        {
            GameMain._musicVolumeLevel = value;
        }
    }

    public float SFXVolumeLevel
    {
        get
        {
            return GameMain._sfxVolumeLevel;
        }
        set
        {
            GameMain._sfxVolumeLevel = value;
        }
    }

    /// <summary>
    /// Copies each key with time and value swapped, e.g. (time -80, value 0) becomes (time 0, value
    /// -80). The keys are added to whatever the target curve already holds, and
    /// AnimationCurve.AddKey adds nothing when a key already exists at that time, so two source
    /// keys with equal values keep only the first.
    /// </summary>
    public void SetupInverseCurve(AnimationCurve inVolumeToDB, AnimationCurve inDBToVolume)
    {
        for(int m = 0; m < inVolumeToDB.keys.Length; m++)
        {
            Keyframe _key = inVolumeToDB.keys[m];
            inDBToVolume.AddKey(new Keyframe(_key.value, _key.time));
        }
    }
    #endregion

    #region Time Scale Function Declaration
    /// <summary>
    /// Add Time Scale change.
    /// </summary>
    /// <param name="inMonoBehaviour"></param>
    /// <param name="inTime"></param>
    public void AddTimeScale(MonoBehaviour inMonoBehaviour, float inTime)
    {
        // A repeated owner overwrites its earlier request instead of adding a second one; the
        // minimum is then taken over all owners.
        if(this._timeScales.ContainsKey(inMonoBehaviour))
            this._timeScales[inMonoBehaviour] = inTime;
        else
            this._timeScales.Add(inMonoBehaviour, inTime);
        if(this._timeScales.Count > 0)
        {
            Time.timeScale = this._timeScales.Values.Min();
            return;
        }
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Remove Time Scale change.
    /// </summary>
    /// <param name="inMonoBehaviour"></param>
    public void RemoveTimeScale(MonoBehaviour inMonoBehaviour)
    {
        // Time.timeScale is only recomputed when the owner really had a request; with none left it
        // returns to 1.
        if(this._timeScales.Remove(inMonoBehaviour))
        {
            if(this._timeScales.Count > 0)
            {
                Time.timeScale = this._timeScales.Values.Min();
                return;
            }
            Time.timeScale = 1f;
        }
    }

    /// <summary>
    /// Drops every owner's request. InitializeSubSystems uses this to lift the 0 set in Awake.
    /// </summary>
    public void ClearTimeScale()
    {
        this._timeScales.Clear();
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Ensure MonoBehavior is still value.
    /// </summary>
    /// <param name="inOnlyForNullAndInactive"></param>
    public void UpdateTimeScale(bool inOnlyForNullAndInactive = false)
    {
        // Owners that were destroyed (compare equal to null) or are no longer active and enabled
        // lose their requests; the time scale is recomputed only if something was removed.
        this._needRemove.Clear();
        foreach(KeyValuePair<MonoBehaviour, float> currentPair in this._timeScales)
        {
            if(currentPair.Key == null || !currentPair.Key.isActiveAndEnabled)
                this._needRemove.Add(currentPair.Key);
        }
        foreach(MonoBehaviour currentMonoBehaviour in this._needRemove)
            this._timeScales.Remove(currentMonoBehaviour);
        if(this._needRemove.Count > 0)
            Time.timeScale = this._timeScales.Count > 0 ? this._timeScales.Values.Min() : 1f;
        this._needRemove.Clear();
    }
    #endregion

    #region Cutscene Function Declaration
    public int ActiveCutsceneCount
    {
        get
        {
            return this._activeCutsceneCount;
        }
        set
        {
            this._activeCutsceneCount = value;
        }
    }
    #endregion

    #region Echo Function Declaration
    public bool InEchoMode
    {
        get
        {
            return this._inEchoMode;
        }
        set
        {
            this._inEchoMode = value;
        }
    }
    #endregion

    #region Pause Function Declaration
    /// <summary>
    /// The setter writes the flag only; use Pause to also stop time, set the pause menu and fade
    /// audio.
    /// </summary>
    public static bool Paused
    {
        get
        {
            return GameMain._paused;
        }
        set
        {
            GameMain._paused = value;
        }
    }

    // Pause or resume the game: time stops and the audio fades to the pause level. Resuming closes the open menus.
    public void Pause(bool inPause, bool forceCompleteExit = true)
    {
        // Returning on an unchanged state keeps repeated calls from adding more fades or
        // time-scale changes.
        if(GameMain._paused == inPause)
            return;
        GameMain._paused = inPause;
        if(this._currentMode is InGameMode _inGameMode)
            _inGameMode._pauseMenu = inPause;
        if(inPause)
        {
            // Keyed by this GameMain, so RemoveTimeScale(this) on resume removes only the pause
            // request and leaves other owners' scales in force.
            this.AddTimeScale(this, 0f);
            this.FadeOutAllAudio(true);
            return;
        }
        // The zero scale is removed before the fade-in starts, because FadeInAudio advances with
        // scaled time.
        this.RemoveTimeScale(this);
        this.FadeInAllAudio(true);
        if(forceCompleteExit && this._uiManager.MenuIsOpened)
            this._uiManager.ToggleMenu("Close", -1);
    }
    #endregion

    #region Screen Fade Function Declaration
    // Cover the screen with the splash screen (and the location's name), then call inPostLoad once it is covered.
    public void FadeOut(bool inUseTitleName, string inLocationText, float inInFadeOut, float inFadeTime, float inOutFadeTime, Action inPostLoad = null)
    {
        // The cover time is the sum of the first two fade times, e.g. 0.5 and 1 call inPostLoad
        // after 1.5 real seconds.
        this.StartCoroutine(this.InternalFadeOut(inUseTitleName, inLocationText, inInFadeOut + inFadeTime, inOutFadeTime, inPostLoad));
    }

    /// <summary>
    /// A real-time wait is used, so the callback still arrives while Time.timeScale is 0. The
    /// out-fade time is stored on the splash screen for its later fade-out.
    /// </summary>
    public IEnumerator InternalFadeOut(bool inUseTitleName, string inLocationText, float inCoverTime, float inOutFadeTime, Action inPostLoad)
    {
        SplashScreen _splashScreen = this._uiManager.SplashScreen;
        _splashScreen.gameObject.SetActive(true);
        _splashScreen.AsyncProgress(null, 0f, inLocationText, false, inUseTitleName);
        _splashScreen._fadeOutTime = inOutFadeTime;
        yield return new WaitForSecondsRealtime(inCoverTime);
        inPostLoad?.Invoke();
    }

    // Uncover the screen: the splash screen fades out.
    public void FadeIn()
    {
        this._uiManager.SplashScreen.FinishProgress();
    }

    /// <summary>
    /// Only an InGameMode is told about the fade-out; the callback runs in any mode.
    /// </summary>
    public void OnSplashScreenFadeOut(Action inPostLoad = null)
    {
        if(this._currentMode is InGameMode _inGameMode)
            _inGameMode.OnSplashScreenFadeOut();
        inPostLoad?.Invoke();
    }
    #endregion

    #region Shutting Down Function Declaration
    /// <summary>
    /// False from the moment the quit sequence's empty scene has loaded.
    /// </summary>
    public static bool Available
    {
        get
        {
            return !GameMain._shuttingDown;
        }
    }

    public static bool ShuttingDown
    {
        get
        {
            return GameMain._shuttingDown;
        }
    }
    #endregion

    #region Change Scene Function Declaration
    public static bool ChangingScene
    {
        get
        {
            return GameMain._changingScene;
        }
    }
    #endregion

    #region Scene Function Declaration
    /// <summary>
    /// Null until the first GameMain's Awake runs.
    /// </summary>
    public static GameMain Inst
    {
        get
        {
            return GameMain.inst;
        }
    }

    public GameScene NewScene
    {
        get
        {
            return this._newScene;
        }
    }

    public GameScene CurrentScene
    {
        get
        {
            return this._currentScene;
        }
    }
    #endregion

    #region Game Mode Function Declaration

    /// <summary>
    /// The setter calls EnterMode on the new value, so the value must not be null. The old mode
    /// component is not destroyed here; SceneLoaded destroys it after the swap.
    /// </summary>
    public GameMode CurrentMode
    {
        get
        {
            return this._currentMode;
        }
        set
        {
            if(this._currentMode != null)
                this._currentMode.ExitMode();
            this._currentMode = value;
            this._currentMode.EnterMode();
        }
    }

    /// <summary>
    /// A direct cast: it is null when there is no mode and throws when the current mode is another
    /// GameMode, so use it only in the world scene.
    /// </summary>
    public InGameMode InGameMode
    {
        get
        {
            return (InGameMode)this._currentMode;
        }
    }
    #endregion

    #region Add To Persistent Objects Function Declaration
    /// <summary>
    /// Add game object to persistent game object.
    /// Any game objects in here will live through scene loading.
    /// </summary>
    public void AddToPersistentGameObjects(GameObject currentGameObject, SetActivePersistent activeInMenu = SetActivePersistent.Destroy, SetActivePersistent activeInWorld = SetActivePersistent.IgnoreSetActive, SetActivePersistent activeInEmpty = SetActivePersistent.Destroy)
    {
        // Nothing is created now; the source is instantiated or destroyed on each later
        // SceneLoaded by the rule for that scene type. By default it is destroyed in menu and
        // empty scenes and created without touching its active state in the world.
        this.persistentObjects.Add(new PersistentObject
        {
            source = currentGameObject,
            activeInMenu = activeInMenu,
            activeInWorld = activeInWorld,
            activeInEmpty = activeInEmpty
        });
    }
    #endregion

    #region MainFunction
    /// <summary>
    /// Setup variable and Singleton.
    /// </summary>
    public void Awake()
    {
        // A second GameMain removes itself before touching any shared state, so the first
        // instance's setup is never repeated.
        if(inst != null)
        {
            Debug.Log("inst is not null, destroy new GameObject.", this);
            Destroy(gameObject);
            return;
        }
        if(alreadyCreate)
        {
            Debug.Log("alreadyCreate is true, destory new GameObject.", this);
            Destroy(this.gameObject);
            return;
        }
        Debug.Log("Game Main Awake");
        inst = this;
        Debug.Log("DontDestroyOnLoad global game main");
        DontDestroyOnLoad(this.gameObject);
        alreadyCreate = true;

        // A default of 0.7 is written to PlayerPrefs only when the key is missing; the level is
        // then always read back from PlayerPrefs.
        float _musicVolume = -1f;
        if(!PlayerPrefs.HasKey("MusicVolume"))
        {
            _musicVolume = 0.7f;
            PlayerPrefs.SetFloat("MusicVolume", _musicVolume);
            Debug.Log($"Set MusicVolume {_musicVolume}");
        }
        this.MusicVolumeLevel = PlayerPrefs.GetFloat("MusicVolume");

        float _sfxVolume = -1f;
        if(!PlayerPrefs.HasKey("SFXVolume"))
        {
            _sfxVolume = 0.7f;
            PlayerPrefs.SetFloat("SFXVolume", _sfxVolume);
            Debug.Log($"Set SFXVolume {_sfxVolume}");
        }
        this.SFXVolumeLevel = PlayerPrefs.GetFloat("SFXVolume");

        // Any other GameMain still present is destroyed, so this instance is the only one left.
        var _found = FindObjectsOfType<GameMain>();
        if(_found.Length > 1)
        {
            Debug.Log("We have more then one game main in scene. Deleting older ones.", this);
            foreach(var _currentGameMain in _found)
            {
                if(_currentGameMain != this)
                    Destroy(_currentGameMain.gameObject);
            }
        }

        // These collections exist only after Awake, so time-scale calls made before it would hit
        // null.
        this._timeScales = new Dictionary<MonoBehaviour, float>();
        this._needRemove = new List<MonoBehaviour>();
        this._activeTerrains = new List<Terrain>();

        // The level-to-dB curves are built once here; GetDBFromVolume depends on them.
        this.SetupInverseCurve(this.masterVolumeToDBCurve, this._masterDBToVolumeCurve);
        this.SetupInverseCurve(this.musicVolumeToDBCurve, this._musicDBToVolumeCurve);
        this.SetupInverseCurve(this.cutsceneVolumeToDBCurve, this._cutsceneDBToVolumeCurve);
        this.SetupInverseCurve(this.environmentVolumeToDBCurve, this._environmentDBToVolumeCurve);
        this.SetupInverseCurve(this.characterVolumeToDBCurve, this._characterDBToVolumeCurve);
        this.SetupInverseCurve(this.uiVolumeToDBCurve, this._uiDBToVolumeCurve);

        // Time stays frozen and a scene change stays marked until InitializeSubSystems ends, so
        // LoadScene calls made during startup are refused. The first scene is treated as Empty.
        Time.timeScale = 0f;
        this._newScene = GameScene.Empty;
        GameMain._changingScene = true;

        this.StartCoroutine(this.InitializeSubSystems());
    }
    public void OnDestroy()
    {
        // Stops fades, saves and scene coroutines that still run on this instance; it also runs
        // for a duplicate removed in Awake.
        this.StopAllCoroutines();
    }
    /// <summary>
    /// Initialize other Game Manager.
    /// </summary>
    public IEnumerator InitializeSubSystems()
    {
        // Each step waits on the previous one, so managers created later can use DataManager and
        // UIManager. The loop over gameManagers keeps their order.
        this._dataManager = SingletonManager.Get<DataManager>();
        yield return this._dataManager.InitEnum(1);
        Debug.Log("DataManager ready.");

        AudioProperties.InitializeDataByLoad();

        // Taken from this GameObject; it must be set before any manager or scene code calls into
        // UIManager through GameMain.
        this._uiManager = this.GetComponent<UIManager>();
        yield return this._dataManager.InitEnum(1);

        this.gameObject.AddComponent<RecoilManager>();

        foreach(var _currentGameManager in this.gameManagers)
        {
            // Each manager is made persistent before its Init runs, and Init finishes before the
            // next manager is created.
            var _currentInstantiatedManager = Instantiate(_currentGameManager);
            DontDestroyOnLoad(_currentInstantiatedManager.gameObject);
            yield return _currentInstantiatedManager.Init();
        }
        // The loading canvas is created from the UIManager prefab and kept across scene loads.
        GameObject _loadingCanvas = Instantiate(this._uiManager.loadingCanvas);
        DontDestroyOnLoad(_loadingCanvas);
        yield return this._dataManager.InitEnum(1);


        _loadingCanvas.SetActive(true);

        // The start of the game is a scene change to the empty scene (Awake): it ends here.
        this.ClearTimeScale();
        this.SceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);
        yield break;
    }
    #endregion

    #region New Game Function Declaration
    /// <summary>
    /// Begin game with given difficulty in new scene.
    /// </summary>
    /// <param name="inDifficulty"></param>
    public void NewGame(Difficulty inDifficulty)
    {
        // Clearing the saves makes SceneLoaded take the new-game path with the stored difficulty.
        // If a scene change is already running, LoadScene returns without loading, but the fields
        // are cleared even then.
        Debug.Log("Starting new game.");

        this._reloadPlayerSave = null;
        this._reloadBossSave = null;
        this._reloadPrefsSave = null;
        this._reloadWorldSave = null;

        this._reloadDifficulty = inDifficulty;
        this.LoadScene(this.m_InGameSceneName, this.startInMenuMode);
    }
    #endregion

    #region Save Function Declaration
    public bool DisplaySaveGameText
    {
        get
        {
            return this._displaySaveGameText;
        }
        set
        {
            this._displaySaveGameText = value;
        }
    }
    /// <summary>
    /// Save game. First will fade out all audio, then save, and fade in all audio.
    /// </summary>
    public void Save(bool inUseCurrentPosition, bool inAutosave, string inOverrideFileName = null, float inDelay = 0f, bool inForceUIOff = true)
    {
        // Runs as a coroutine so the waits inside do not block the caller.
        this.StartCoroutine(this.InteralSave(inUseCurrentPosition, inAutosave, inOverrideFileName, inDelay, inForceUIOff));
    }

    /// <summary>
    /// Order: close the menu (when asked), set all groups to silence, wait inDelay in real time if
    /// it exceeds 0.1 s, wait one frame, save, notify listeners, fade back in, then wait 0.25 s
    /// (autosave) or 1.5 s (manual) when a delay was used.
    /// </summary>
    public IEnumerator InteralSave(bool inUseCurrentPosition, bool inAutosave, string inOverrideFileName, float inDelay, bool inForceUIOff)
    {
        var _uiManager = SingletonManager.Get<UIManager>();
        if(_uiManager.MenuIsOpened && inForceUIOff)
            _uiManager.ToggleMenu("Close", -1);

        this.FadeOutAllAudio(false);
        if(inDelay > 0.1f)
            yield return new WaitForSecondsRealtime(inDelay);
        yield return null;

        // Without inUseCurrentPosition the saved position is the origin. Otherwise it is the
        // position of the object tagged Player, which must exist, replaced by the origin of a
        // MirrorLightBridge when one is found.
        Vector3 _currentPosition = Vector3.zero;
        if(inUseCurrentPosition)
        {
            _currentPosition = GameObject.FindWithTag("Player").transform.position;
            var _lightBridge = FindObjectOfType<TalneRex.World.MirrorLightBridge>();
            if(_lightBridge != null)
                _currentPosition = _lightBridge.origin;
        }

        WorldLoader.Save(_currentPosition, inAutosave, inOverrideFileName, false);

        Debug.Log($"Autosave called {Time.time}", this);

        if(this.onSaveGame != null)
            this.onSaveGame(inAutosave);

        this.FadeInAllAudio(false);
        yield return null;
        if(inDelay > 0.1f)
            yield return new WaitForSecondsRealtime(inAutosave ? 0.25f : 1.5f);
        yield return null;
        this.DisplaySaveGameText = false;
        yield break;
    }
    #endregion
    #region Load Function Declaration
    /// <summary>
    /// Reload game. Player will respawn at last save position.
    /// </summary>
    public void Reload()
    {
        // Picks the Respawn-tagged object nearest to the saved player position; on equal distances
        // the first one found is kept. _reloadPlayerSave must already be set, which Load does
        // before calling this.
        GameObject[] _spawns = GameObject.FindGameObjectsWithTag("Respawn");
        Transform _bestSpawn = null;
        float _minDist = float.MaxValue;
        foreach(var _currentSpawn in _spawns)
        {
            var _tempDist = Vector3.Distance(this._reloadPlayerSave.position, _currentSpawn.transform.position);
            if(_tempDist < _minDist)
            {
                _bestSpawn = _currentSpawn.transform;
                _minDist = _tempDist;
            }
        }
        // With no Respawn object the player is left where it is, but audio still fades in.
        if(_bestSpawn != null)
        {
            var _player = FindObjectOfType<Player>();
            var _side = _player.launchOrientation.right;
            // The player enters the side of the bridge above the chosen spawn, using the right
            // vector of its launch orientation.
            _player.mirrorDetector.TryEnterSide(_bestSpawn.GetComponentInParent<TalneRex.World.MirrorLightBridge>(), _side);
            var _bestPos = _bestSpawn.transform.position;
            // The player is placed on the spawn and turned to face opposite the spawn's forward.
            var _bestDir = -_bestSpawn.transform.forward;
            _player.mirrorDetector.transform.position = _bestPos;
            _player.mirrorDetector.transform.forward = _bestDir;
        }
        GameMain.inst.FadeInAllAudio(false);
    }

    /// <summary>
    /// Load game data, BossSave could be null but others are not.
    /// </summary>
    public void Load(PlayerSave inPlayerSave, BossSave inBossSave, PrefsSave inPrefsSave, WorldSave inWorldSave)
    {
        // For example, a save at "0.9.2" with needRespawnVersion "1.0" gives true; both strings
        // must parse or Version.Parse throws.
        bool _needReload = Version.Parse(inWorldSave.version) < Version.Parse(this.needRespawnVersion);

        // Saved volume levels replace the current ones only when the world save says they were
        // loaded.
        if(inWorldSave.loadedMusic) GameMain._musicVolumeLevel = inPrefsSave.musicLevel;
        if(inWorldSave.loadedSFX) GameMain._sfxVolumeLevel = inPrefsSave.sfxLevel;

        SingletonManager.Get<DataManager>().requestPersists.Clear();

        // Stored before Reload, which reads _reloadPlayerSave.
        this._reloadBossSave = inBossSave;
        this._reloadPlayerSave = inPlayerSave;
        this._reloadPrefsSave = inPrefsSave;
        this._reloadWorldSave = inWorldSave;

        // Hook counters are restored from the save only on the respawn path, and only when
        // play-state data exists.
        if(_needReload)
        {
            Reload();
            if(inWorldSave.playerExtraData?.playState != null)
            {
                SingletonManager.Get<TalneRex.World.WorldHookCounter>().hooksRemaining = inWorldSave.playerExtraData.playState.hooksRemaining;
                SingletonManager.Get<TalneRex.World.WorldHookCounter>().effectsRemaining = inWorldSave.playerExtraData.playState.effectsRemaining;
                SingletonManager.Get<TalneRex.World.WorldHookCounter>().currentEffect = inWorldSave.playerExtraData.playState.currentEffect;
            }
        }

        // Only a boss whose BossFightSingleton matches the saved instanceID is touched. On the
        // respawn path it is marked defeated; otherwise it is checked against the save. Either way
        // a defeated boss clears _reloadBossSave.
        if(inBossSave != null)
        {
            var _bosses = GameObject.FindGameObjectsWithTag("Boss");
            foreach(var _currentBossGameObject in _bosses)
            {
                var _currentBossFightSingleton = _currentBossGameObject.GetComponentInChildren<TalneRex.AI.BossFightSingleton>();
                if(_currentBossFightSingleton != null && _currentBossFightSingleton.instanceID == inBossSave.instanceID)
                {
                    if(_needReload)
                    {
                        _currentBossFightSingleton.Defeated();
                        this._reloadBossSave = null;
                    }
                    else if(_currentBossFightSingleton.IsBossDefeat(inBossSave))
                    {
                        this._reloadBossSave = null;
                    }
                }
            }
        }

        // Each saved quick-teleport spot and hooked object is reapplied by its key.
        if(inWorldSave.playerExtraData?.quickTeleports != null)
        {
            foreach(var _pair in inWorldSave.playerExtraData.quickTeleports)
            {
                TalneRex.QuickTeleportSpot.SetActive(_pair.Key, _pair.Value);
            }
        }

        if(inWorldSave.playerExtraData?.hookedObjects != null)
        {
            foreach(var _pair in inWorldSave.playerExtraData.hookedObjects)
            {
                TalneRex.Hookable.SetHooked(_pair.Key, _pair.Value);
            }
        }

    }
    #endregion

    #region Reload Function Declaration
    /// <summary>
    /// Reload the game. Load the saved data again and fade in all audio.
    /// </summary>
    public void OnEmptySceneLoadedForReload(GameScene inJustLoaded)
    {
        // A missing player save is only logged; the method carries on.
        if(GameMain.inst._reloadPlayerSave == null) Debug.LogError("The _reloadPlayerSave is null. Reload can not happend.");

        BossSave _tempBossSave = this._reloadBossSave;
        PlayerSave _tempPlayerSave = this._reloadPlayerSave;
        PrefsSave _tempPrefsSave = this._reloadPrefsSave;
        WorldSave _tempWorldSave = this._reloadWorldSave;
        Difficulty _tempDifficulty = this._reloadDifficulty;
        // StartCoroutine runs ReloadGame up to its first yield at once, so the FPS mode is set
        // before Load runs, while the menu state and fade-in follow after 0.1 seconds.
        this.StartCoroutine(this.ReloadGame());

        GameMain.inst.Load(_tempPlayerSave, _tempBossSave, _tempPrefsSave, _tempWorldSave);
    }
    #endregion

    #region LoadEmptyThenMenu Function Declaration

    public void LoadEmptyThenMenu()
    {
        // The pause flag is cleared directly and audio goes silent before the empty scene is
        // requested.
        GameMain._paused = false;
        this.FadeOutAllAudio(false);

        this.LoadScene(this.emptySceneName, true);

        Action<GameScene> Temp = null;
        // Subscribed after LoadScene returns. With an Addressables load the loaded callback comes
        // later, so this handler sees the empty scene's load.
        this.onSceneLoaded += Temp = OnEmptySceneLoadedForMenu;

        Action<GameScene, GameScene> TempToMenu = null;
        Action<GameScene, GameScene> TempToGame = null;
        Action<GameScene, GameScene> TempToEmpty = null;

        // All three one-shot handlers are added after this LoadScene has raised
        // onSceneAboutToLoad, so they fire at the next scene change. The invocation list is fixed
        // when the event is raised, so all three run then and each removes itself and the menu
        // handler.
        TempToMenu = delegate(GameScene game, GameScene newState)
        {
            this.onSceneLoaded -= Temp;
            this.onSceneAboutToLoad -= TempToMenu;
        };

        TempToGame = delegate(GameScene game, GameScene newState)
        {
            this.onSceneLoaded -= Temp;
            this.onSceneAboutToLoad -= TempToGame;
        };

        TempToEmpty = delegate(GameScene game, GameScene newState)
        {
            this.onSceneLoaded -= Temp;
            this.onSceneAboutToLoad -= TempToEmpty;
        };
        this.onSceneAboutToLoad += TempToMenu;
        this.onSceneAboutToLoad += TempToGame;
        this.onSceneAboutToLoad += TempToEmpty;
    }
    #endregion
    #region Load Function Declaration
    /// <summary>
    /// Return to the menu once the empty scene is loaded.
    /// </summary>
    public void OnEmptySceneLoadedForMenu(GameScene inJustLoaded)
    {
        // Runs on the empty scene's load and hands over to LoadGame.
        Debug.Log("OnEmptySceneLoadedForMenu");

        this.StartCoroutine(this.LoadGame());
    }

    /// <summary>
    /// Needs an FpsViewManager and a MenuManager in the loaded scene. WaitForSeconds uses scaled
    /// time, so the menu state plays only once Time.timeScale is above 0.
    /// </summary>
    public IEnumerator LoadGame()
    {
        FindObjectOfType<FpsViewManager>().SetFpsMode(FpsViewManager.FPSMode.SwitchMissileVacuum);
        yield return new WaitForSeconds(0.1f);
        FindObjectOfType<MenuManager>().PlayMenuState(MenuState.Root);
        yield break;
    }

    /// <summary>
    /// Same steps as LoadGame, followed by a 1.5-second fade-in of all groups.
    /// </summary>
    public IEnumerator ReloadGame()
    {
        FindObjectOfType<FpsViewManager>().SetFpsMode(FpsViewManager.FPSMode.SwitchMissileVacuum);
        yield return new WaitForSeconds(0.1f);
        FindObjectOfType<MenuManager>().PlayMenuState(MenuState.Root);
        this.FadeInAllAudio(false);
        Debug.Log("Reload Game");
        yield break;
    }
    #endregion
    #region Scene Function Declaration
    /// <summary>
    /// Load scene with given name. Optionally fading the music.
    /// </summary>
    public void LoadScene(string inSceneName, bool inFadeOutSound = true)
    {
        // Only one scene change at a time: a request made while one is running is logged and
        // dropped.
        if (GameMain._changingScene)
        {
            Debug.Log($"We are aleady changing scene.");
            return;
        }

        GameMain._changingScene = true;
        // For example, emptySceneName, or an empty string, gives GameScene.Empty.
        this._newScene = inSceneName == this.m_MenuSceneName ? GameScene.Menu : inSceneName == this.m_InGameSceneName ? GameScene.World : GameScene.Empty;
        // Listeners get the old and new scene before any loading or fading starts.
        this.onSceneAboutToLoad?.Invoke(this._currentScene, this._newScene);

        if (inFadeOutSound)
            this.FadeOutAllAudio(false);

        // Both handlers unhook themselves when they run, so each LoadScene gets one loaded and one
        // unloaded callback.
        SceneManager.sceneLoaded += this.SceneLoaded;
        SceneManager.sceneUnloaded += this.SceneUnloaded;

        // The splash screen covers the load; it fades out once the scene is loaded.
        if (this._uiManager.SplashScreen != null)
            this._uiManager.SplashScreen.gameObject.SetActive(true);

        // Started on the persistent GameMain before the load begins.
        GameMain.inst.StartCoroutine(SingletonSaver.SaveCurrentSingleton());

        // Addressables loads the scene by key, replacing the current scene by default. With no
        // name, nothing is loaded and the active scene is treated as loaded at once, so
        // SceneUnloaded stays hooked until some later unload.
        if (!string.IsNullOrEmpty(inSceneName))
            Addressables.LoadSceneAsync(inSceneName);
        else
            this.SceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Additive);
    }
    /// <summary>
    /// Execute after scene is loaded.
    /// </summary>
    public void SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Also called directly by InitializeSubSystems and by LoadScene with no scene name; the
        // load mode argument is not read.
        Debug.Log($"Game Main Scene Loaded {scene.name}");

        // Unhooked at once so later loads by other code do not run this handler.
        SceneManager.sceneLoaded -= this.SceneLoaded;
        this.firstUpdate.gameObject.SetActive(true);
        this.lastUpdate.gameObject.SetActive(true);

        // Both refreshes run as coroutines on this persistent object, so they survive the scene
        // change.
        StartCoroutine(AimLocator.inst.Refresh());
        StartCoroutine(PhysicsExtended.instance.Refresh());

        // The scene type comes from LoadScene's choice, not from the loaded scene's name.
        this._currentScene = this._newScene;
        // Each persistent entry is created, shown, hidden or destroyed by its rule for this scene
        // type.
        foreach(var _persistentObject in this.persistentObjects)
            _persistentObject.Process(this._currentScene);

        // Each kind of scene has its mode: the menu scene the MenuMode, the world the InGameMode.
        GameMode _previousMode = this._currentMode;
        if(this._currentScene == GameScene.Menu)
            this.CurrentMode = this.gameObject.AddComponent<MenuMode>();
        else if(this._currentScene == GameScene.World)
            this.CurrentMode = this.gameObject.AddComponent<InGameMode>();
        else
            this.CurrentMode = this.gameObject.AddComponent<GameMode>();
        // The old mode is destroyed only after the new one has entered; the CurrentMode setter has
        // already called its ExitMode.
        if(_previousMode != null)
            Destroy(_previousMode);

        if(this._uiManager.SplashScreen != null && this._uiManager.SplashScreen.isActiveAndEnabled)
            this._uiManager.SplashScreen.FinishProgress();

        // Cleared before the world data and onSceneLoaded, so handlers may start another LoadScene
        // from here.
        GameMain._changingScene = false;
        // The world comes in with the save to reload, or as a new game at the chosen difficulty when there is none.
        if(this._currentScene == GameScene.World && this._reloadPlayerSave != null)
            this._dataManager.LoadMemoryToData(this._reloadPlayerSave, this._reloadBossSave, this._reloadPrefsSave, this._reloadWorldSave);
        else if(this._currentScene == GameScene.World)
            this._dataManager.NewGame(this._reloadDifficulty);
        // The world's player is made from that data: it is the player the in-game mode runs; a loaded one stands where it was saved.
        if(this._currentScene == GameScene.World && this._dataManager.PlayerData.InstantiateGameObject())
            this.InGameMode._player = this._dataManager.PlayerData.Actor;
        // Only a restored player is moved to its saved position and rotation; a new game keeps the
        // spawn from PlayerData.
        if(this._currentScene == GameScene.World && this._reloadPlayerSave != null)
            this.InGameMode._player.transform.SetPositionAndRotation(this._dataManager.PlayerData.SavePosition, this._dataManager.PlayerData.SaveRotation);
        // Listeners, then the typed game event, then the level-finished event (world only), in
        // that order.
        this.onSceneLoaded?.Invoke(this._currentScene);
        GameEvent<GameScene>.Raise(this._currentScene);
        if(this._currentScene == GameScene.World)
            GameManager.Events.GetEvent(EEvents.LevelLoadFinished).Call();
    }

    public void SceneUnloaded(Scene inScene)
    {
        // Runs once per LoadScene when the old scene unloads, fading all groups back in over 1.5
        // seconds.
        SceneManager.sceneUnloaded -= this.SceneUnloaded;

        this.FadeInAllAudio(false);
    }
    #endregion

    #region Update Function Declaration
    /// <summary>
    /// Toggle the cursor on F1 and invoke update action.
    /// </summary>
    public void Update()
    {
        // F1 switches the cursor: a visible cursor is hidden and locked, a hidden one is shown and
        // unlocked.
        if(Input.GetKeyDown(KeyCode.F1))
        {
            HideAndLockCursor(Cursor.visible);
        }
        this.onUpdate?.Invoke();
    }
    #endregion

    #region Fixed Update Function Declaration
    public void FixedUpdate()
    {
        this.onFixedUpdate?.Invoke();
    }
    #endregion

    #region Late Update Function Declaration
    public void LateUpdate()
    {
        // The scene is searched for a PlayerController every frame; late-update listeners only run
        // while one exists.
        if(FindObjectOfType<PlayerController>() is var playerController && playerController != null)
        {
            this.onLateUpdate?.Invoke();
        }
    }
    #endregion

    #region Cursor Function Declaration
    public static void HideAndLockCursor(bool hideAndLock)
    {
        // Does nothing before a GameMain has woken.
        if(inst != null)
        {
            if(hideAndLock)
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
                return;
            }
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }
    #endregion

    #region QuitGame Function Declaration
    /// <summary>
    /// Start game quit process.
    /// </summary>
    public void QuitGame()
    {
        // Once shutdown has started, further calls are ignored.
        if(!GameMain._shuttingDown)
        {
            this.FadeOutAllAudio(false);
            this.FadeAudio(AudioType.Master, AudioFadeType.Out, -80f, 0.8f);
            // The empty scene is loaded without another fade, since all groups were just silenced.
            this.LoadScene(this.emptySceneName, false);
            // Assignment replaces every onSceneLoaded handler, so only the quit handler runs when
            // the empty scene loads.
            this.onSceneLoaded = this.OnEmptySceneLoadedForQuitGame;
        }
    }
    /// <summary>
    /// If scene is successfully loaded, start delayed quit game process.
    /// </summary>
    public void OnEmptySceneLoadedForQuitGame(GameScene inJustLoaded)
    {
        // Set before the delay, so Available turns false and QuitGame is ignored from here on.
        GameMain._shuttingDown = true;
        this.StartCoroutine(this.DelayQuitGame());
    }
    /// <summary>
    /// Delayed quit game process. 
    /// </summary>
    public IEnumerator DelayQuitGame()
    {
        // A real-time wait, so it still ends while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(1f);
        Application.Quit();
        yield break;
    }

    /// <summary>
    /// Set by Unity's quit message on any quit path, not only the QuitGame one.
    /// </summary>
    public static bool IsQuitting;

    public void OnApplicationQuit()
    {
        IsQuitting = true;
    }
    #endregion

    #region PersistentObject Class Declaration
    /// <summary>
    /// A source object plus one rule per scene type; the created copy is kept through loads with
    /// DontDestroyOnLoad.
    /// </summary>
    [Serializable]
    public class PersistentObject
    {
        public GameObject source;
        [Tooltip("What action we will take for this object when we are in Menu scene.\r\nActive: Create and SetActive.\r\nInactive: Create and set inactive.\r\nIgnoreSetActive: Create.\r\nDestroy: Destroy this object.")]
        public SetActivePersistent activeInMenu;
        [Tooltip("What action we will take for this object when we are in World scene.")]
        public SetActivePersistent activeInWorld;
        [Tooltip("What action we will take for this object when we are in Empty scene. Which is the player die and reload the game. The empty scene is actting like a empty menu scene.")]
        public SetActivePersistent activeInEmpty;
        /// <summary>
        /// The live copy; null before the first creation and after TryDestroy.
        /// </summary>
        public GameObject _instantiatedGameObject;
        /// <summary>
        /// Create game object.
        /// </summary>
        public void TryCreate()
        {
            // At most one copy exists: an existing one is reused and keeps its state.
            if(this._instantiatedGameObject == null)
            {
                this._instantiatedGameObject = Instantiate(this.source);
                DontDestroyOnLoad(this._instantiatedGameObject);
            }
        }
        /// <summary>
        /// Destroy game object.
        /// </summary>
        public void TryDestroy()
        {
            // Clearing the reference lets a later TryCreate make a fresh copy.
            Destroy(this._instantiatedGameObject);
            this._instantiatedGameObject = null;
        }
        /// <summary>
        /// Set active game object.
        /// </summary>
        public void SetActive(bool active)
        {
            // Nothing happens when no copy has been created.
            if(this._instantiatedGameObject != null)
                this._instantiatedGameObject.SetActive(active);

            if(this._instantiatedGameObject != null &&
                !this._instantiatedGameObject.activeSelf &&
                active)
                this._instantiatedGameObject.SetActive(true);
        }

        /// <summary>
        /// Process all game object in scene.
        /// </summary>
        public void Process(GameScene inScene)
        {
            // Picks the rule for the scene type; values not listed do nothing.
            switch(inScene)
            {
                case GameScene.Menu:
                    this.Process(this.activeInMenu);
                    break;
                case GameScene.World:
                    this.Process(this.activeInWorld);
                    break;
                case GameScene.Empty:
                    this.Process(this.activeInEmpty);
                    break;
            }
        }
        /// <summary>
        /// Take action to game object.
        /// </summary>
        public void Process(SetActivePersistent inActive)
        {
            // Active and Inactive create a copy if needed, then set its state. IgnoreSetActive
            // only creates, so a new copy keeps its source's active state. Destroy removes the
            // copy.
            switch(inActive)
            {
                case SetActivePersistent.Active:
                    this.TryCreate();
                    this.SetActive(true);
                    break;
                case SetActivePersistent.Inactive:
                    this.TryCreate();
                    this.SetActive(false);
                    break;
                case SetActivePersistent.IgnoreSetActive:
                    this.TryCreate();
                    break;
                case SetActivePersistent.Destroy:
                    this.TryDestroy();
                    break;
            }
        }
    }
    #endregion
    #region PostProcessProfileContainer Class Declaration
    [Serializable]
    public class PostProcessProfileContainer
    {
        public PostProcessProfile defaultProfile;
        public PostProcessProfile stormProfile;
        public PostProcessProfile caveProfile;
        public PostProcessProfile nightProfile;
        public float fogMaxDensity;
    }
    #endregion
}
#pragma warning restore CS0067, CS0169, CS0414, CS0649

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public enum EEvents
{
    DeviceConnected,
    ControllerInputChanged,
    NewGame,
    LevelLoadFinished,
    MainTitle
}

// The game's events by name: listeners get the data that Call passes.
public class GameEvents
{
    public class GameEvent
    {
        public event Action<object> _listeners;

        public void AddListener(Action<object> inListener) { _listeners += inListener; }
        public void RemoveListener(Action<object> inListener) { _listeners -= inListener; }
        public void Call(object inData = null) { _listeners?.Invoke(inData); }
    }

    public readonly Dictionary<EEvents, GameEvent> _events = new Dictionary<EEvents, GameEvent>();

    public GameEvent GetEvent(EEvents inEvent)
    {
        if (!_events.TryGetValue(inEvent, out GameEvent gameEvent))
            _events[inEvent] = gameEvent = new GameEvent();
        return gameEvent;
    }
}

// The running game as the menus and HUD reach it: pause, players, the global options' multipliers. GameMain does the work.
public partial class GameManager : MonoBehaviour
{
    public enum LimboType
    {
        None,
        Lonely
    }

    public static GameManager _inst;
    public static readonly GameEvents Events = new GameEvents();
    public static bool globalInvincible;
    public static float globalVibrationMultiplier = 1f;
    public static float globalCameraFXMult = 1f;
    public static float globalDistanceMult = 1f;

    static GameManager()
    {
        EngineLoop.AddReset(() =>
        {
            Events._events.Clear();
            globalInvincible = false;
            globalVibrationMultiplier = globalCameraFXMult = globalDistanceMult = 1f;
        });
        InControl.InputManager.OnDeviceAttached += () => Events.GetEvent(EEvents.DeviceConnected).Call(InControl.InputManager.ActiveDevice);
    }

    public static GameManager Inst => _inst != null ? _inst : (_inst = SingletonManager.Get<GameManager>());
    public static GameManager Instance => Inst;
    public static bool Available => GameMain.Inst != null && GameMain.Available;
    // What a manager's set up yields to wait for the next frame.
    public static object step => null;

    public float sGlobalVibrationMult = 1f;
    public bool pauseGame;
    public bool enemiesBlockFullHeal;
    public LimboType limboType;
    public int frameDelta;
    public string currentWorldScene;
    public bool _cameraIsOn = true;
    public Player _secondaryPlayer;
    public PostProcessVolume _postProcessVolume;

    public CameraEffectsManager _cameraEffectsManagerFound;

    public CameraEffectsManager _cameraEffectsManager
    {
        get
        {
            if (_cameraEffectsManagerFound == null)
                _cameraEffectsManagerFound = CameraEffectsManager.Inst != null ? CameraEffectsManager.Inst : FindObjectOfType<CameraEffectsManager>();
            return _cameraEffectsManagerFound;
        }
    }

    public PostProcessVolume postProcessVolume
    {
        get
        {
            if (_postProcessVolume == null)
                _postProcessVolume = FindObjectOfType<PostProcessVolume>();
            return _postProcessVolume;
        }
    }

    public TPCamera.ThirdPersonCamera gameCamera => TPCamera.ThirdPersonCamera.instance;

    public Player GetPrimaryPlayer() => Player.Instance;
    public Player GetSecondaryPlayer1() => _secondaryPlayer;

    public void SetCameraIsOn(bool inOn)
    {
        _cameraIsOn = inOn;
        if (Camera.main != null)
            Camera.main.enabled = inOn;
    }

    // In the world the pause button pauses (GameMain stops time and fades the audio) and shows the pause menu, or resumes.
    public void TogglePause()
    {
        GameMain main = GameMain.Inst;
        if (main == null || GameMain.ChangingScene || main.CurrentScene != GameScene.World)
            return;
        bool pause = !GameMain.Paused;
        main.Pause(pause);
        UIManager ui = UIManager.Instance;
        if (pause && ui != null && ui.PauseMenu != null)
            ui.PauseMenu.Open();
    }

    // Saves where the player stands, then goes back to the game, as the save menu's save does.
    public void ManualSave()
    {
        GameMain.Inst.Save(true, false);
        Main.Instance.resumeAction();
    }

    public void ReturnToMainMenu()
    {
        GameMain main = GameMain.Inst;
        main.Pause(false);
        main.LoadScene(main.m_MenuSceneName);
    }
}

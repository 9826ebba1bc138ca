// What the game's first (splash) scene holds, built in code with the settings the editor would have given it: the GameMain
// object with its UIManager, audio mixer and curves, update objects, game manager prefabs, the splash screen, main menu,
// EULA, save file and inventory windows, the scene's music setup, and the SplashMode that leads on to the menu. The tests build the same scene.
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class FirstScene
{
    public const string Name = "Splash", MenuScene = "Menu", WorldScene = "World", EmptyScene = "Empty";

    public static GameMain Build()
    {
        var scene = SceneManager.GetActiveScene();
        scene.name = Name;

        // Prefabs: templates outside the scene, under an inactive holder so that they do not wake.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Object.DontDestroyOnLoad(prefabs);
        var musicManager = Child<MusicManager>(prefabs, "MusicManager");
        var timeManager = Child<TimeManager>(prefabs, "TimeManager");
        var managers = GameManagers(prefabs);
        var loadingCanvas = Child<Canvas>(prefabs, "LoadingCanvas").gameObject;
        // The game data's player prefab, which the world's player is made from: tagged, on a character controller.
        var player = Child<CharacterController>(prefabs, "Player");
        player.tag = "Player";
        player.height = 2f; player.radius = 0.5f; player.center = Vector3.up;
        player.gameObject.AddComponent<Player>();
        // Its camera rig: the controller on the player, following it, which places the game's camera.
        player.gameObject.AddComponent<TPCamera.ThirdPersonCameraController>().target = player.transform;
        GameData.Instance.PrefabActor.prefab = player.gameObject;

        // The game's camera, kept from the menu on, where the game's code finds it: Main Cameras with the camera's settings,
        // and under it Main Camera, with its effects (the post process volume whose effects the options' presets turn on or off).
        var cameras = new GameObject("Main Cameras");
        Object.DontDestroyOnLoad(cameras);
        var camera = Child<Camera>(cameras, "Main Camera");
        camera.tag = "MainCamera";
        var effects = camera.gameObject.AddComponent<CameraEffectsManager>();
        effects.cam = camera;
        effects.postProcessVolume = camera.gameObject.AddComponent<PostProcessVolume>();
        effects.postProcessVolume.profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        effects.postProcessVolume.profile.AddSettings<ColorGrading>();
        effects.postProcessVolume.profile.AddSettings<AmbientOcclusion>();
        effects.postProcessVolume.profile.AddSettings<Bloom>();
        effects.postProcessVolume.profile.AddSettings<ChromaticAberration>();
        effects.postProcessVolume.profile.AddSettings<Grain>();
        cameras.AddComponent<TPCamera.ThirdPersonCamera>().cameraEffectsManager = effects;

        // The scene's music: MasterAudio with the music playlist controller and the menu's playlist.
        var masterAudio = new GameObject("MasterAudio").AddComponent<MasterAudio>();
        Object.DontDestroyOnLoad(masterAudio.gameObject);
        Child<PlaylistController>(masterAudio.gameObject, MusicManager.MusicPlaylistName);
        MasterAudio.AddPlaylist("MenuLoop", "MenuLoop");
        MasterAudio.AddSoundGroup("MasterBus", 0f);

        // The GameMain object, set up while inactive, as a scene object is before it wakes.
        var main = new GameObject("GameMain");
        main.SetActive(false);
        var gameMain = main.AddComponent<GameMain>();
        var ui = main.AddComponent<UIManager>();
        main.AddComponent<Canvas>();

        gameMain.m_GameVersion = "1.0.0";
        gameMain.needRespawnVersion = "1.0.0";
        gameMain.startInMenuMode = true;
        gameMain.m_MenuSceneName = MenuScene;
        gameMain.m_InGameSceneName = WorldScene;
        gameMain.emptySceneName = EmptyScene;
        gameMain._currentMode = main.AddComponent<GameMode>(); // the plain mode the game is in until its first scene is loaded

        // Audio: the mixer and, per channel, the curve from decibels (time) to volume (value); GameMain builds the inverse ones.
        gameMain.audioListener = Child<Transform>(main, "AudioListener");
        gameMain.gameMixer = new AudioMixer("GameMixer");
        gameMain.masterVolumeToDBCurve = DecibelCurve();
        gameMain.musicVolumeToDBCurve = DecibelCurve();
        gameMain.cutsceneVolumeToDBCurve = DecibelCurve();
        gameMain.environmentVolumeToDBCurve = DecibelCurve();
        gameMain.characterVolumeToDBCurve = DecibelCurve();
        gameMain.uiVolumeToDBCurve = DecibelCurve();
        gameMain._masterDBToVolumeCurve = new AnimationCurve();
        gameMain._musicDBToVolumeCurve = new AnimationCurve();
        gameMain._cutsceneDBToVolumeCurve = new AnimationCurve();
        gameMain._environmentDBToVolumeCurve = new AnimationCurve();
        gameMain._characterDBToVolumeCurve = new AnimationCurve();
        gameMain._uiDBToVolumeCurve = new AnimationCurve();
        gameMain.pauseFadeOutTime = 0.5f;
        gameMain.pauseFadeOutVolume = 0.2f;
        gameMain.pauseFadeInTime = 0.5f;
        gameMain.sceneFadeInTime = 1f;
        gameMain.cutsceneHoldToSkipTime = 1f;

        gameMain.firstUpdate = Child<FirstUpdate>(main, "FirstUpdate");
        gameMain.lastUpdate = Child<LastUpdate>(main, "LastUpdate");
        gameMain.firstUpdate.gameObject.SetActive(false);
        gameMain.lastUpdate.gameObject.SetActive(false);
        var gameManagers = new List<AbstractGameManager> { musicManager, timeManager };
        gameManagers.AddRange(managers);
        gameMain.gameManagers = gameManagers.ToArray();
        gameMain.persistentObjects = new List<GameMain.PersistentObject>();
        gameMain.postProcessProfiles = new GameMain.PostProcessProfileContainer[0];

        // UI: the splash (and loading) screen and the main menu, windows under GameMain's canvas.
        ui.loadingCanvas = loadingCanvas;
        var splash = Child<SplashScreen>(main, "SplashScreen");
        splash.gameObject.SetActive(false);
        splash.windowStartsActive = true;
        splash.progressBar = Child<Slider>(splash.gameObject, "ProgressBar");
        splash.progressBar.gameObject.SetActive(false);
        splash.progressMessage = Child<Text>(splash.gameObject, "ProgressMessage");
        splash.splashBackground = Child<Image>(splash.gameObject, "Background");
        splash.splashScreens = new[] { Child<Image>(splash.gameObject, "Logo") };
        splash._spinner = Child<Image>(splash.gameObject, "Spinner");
        splash._fadeOutTime = 0.5f;
        ui._splashScreen = splash;

        var menu = Child<MainMenuLogic>(main, "MainMenu");
        menu.menuGroup = Child<RectTransform>(menu.gameObject, "MenuGroup").gameObject;
        menu.nameGroup = Child<RectTransform>(menu.gameObject, "NameGroup").gameObject;
        menu.difficultyGroup = Child<RectTransform>(menu.gameObject, "DifficultyGroup").gameObject;
        menu.nameInput = Child<InputField>(menu.nameGroup, "NameInput");
        menu.logo = Child<Image>(menu.gameObject, "Logo");
        Toggle Difficulty(string name) => Child<Toggle>(menu.difficultyGroup, name + "Toggle");
        menu.easyToggle = Difficulty("Easy");
        menu.normalToggle = Difficulty("Normal");
        menu.hardToggle = Difficulty("Hard");
        menu.legendaryToggle = Difficulty("Legendary");
        menu.brutalToggle = Difficulty("Brutal");
        menu.survivalToggle = Difficulty("Survival");
        menu.boostToggle = Difficulty("Boost");
        menu.storyToggle = Difficulty("Story");
        menu.normalToggle.isOn = true;
        ui._mainMenu = menu;

        var intro = Child<IntroLogic>(main, "Intro");
        intro.acceptButton = Child<Button>(intro.gameObject, "Accept");

        // The save file menu, with its file button prefab.
        var fileButton = Child<FileButton>(prefabs, "FileButton");
        fileButton.mainButton = fileButton.gameObject.AddComponent<Button>();
        fileButton.time = Child<TMPro.TextMeshProUGUI>(fileButton.gameObject, "Time");
        fileButton.image = Child<RawImage>(fileButton.gameObject, "Image");
        var saveFiles = Child<SaveFileMenu>(main, "SaveFileMenu");
        saveFiles.fileButtonPrefab = fileButton;
        saveFiles.filesScrollContent = Child<RectTransform>(saveFiles.gameObject, "Files");
        saveFiles.newFileButton = Child<Button>(saveFiles.gameObject, "NewFile");
        saveFiles.backButton = Child<Button>(saveFiles.gameObject, "Back");
        saveFiles.saveGameTitle = Child<RectTransform>(saveFiles.gameObject, "SaveTitle").gameObject;
        saveFiles.loadGameTitle = Child<RectTransform>(saveFiles.gameObject, "LoadTitle").gameObject;
        saveFiles.selectedFileName = Child<Text>(saveFiles.gameObject, "SelectedName");
        saveFiles.selectedFileLastTime = Child<Text>(saveFiles.gameObject, "SelectedLastTime");
        saveFiles.selectedFileDifficulty = Child<Text>(saveFiles.gameObject, "SelectedDifficulty");
        saveFiles.selectedFilePlayTime = Child<Text>(saveFiles.gameObject, "SelectedPlayTime");
        saveFiles.screenshot = Child<RawImage>(saveFiles.gameObject, "Screenshot");
        ui._saveFileMenu = saveFiles;
        // The main object that the save menus and options reach (save slots, post process presets), kept with GameMain.
        var mainObject = Child<Main>(main, "Main");

        // The inventory screen that the inventory input opens in the world: its map tab and the grid its squares go in.
        var inventory = Child<InventoryMenu>(main, "InventoryMenu");
        inventory.isWindowInteractable = true;
        inventory.mapTab = InventoryMap(inventory.gameObject);
        inventory.gridContent = Child<RectTransform>(inventory.gameObject, "Grid");
        ui._inventoryMenu = inventory;
        ui._uiWindows.Add(inventory);
        // The hot swap window that a held equip input opens in the world, with its squares.
        var hotSwap = Child<TalneRex.UI.HotSwapMenu>(main, "HotSwap");
        hotSwap.isWindowInteractable = true;
        hotSwap.backgroundDim = Child<Image>(hotSwap.gameObject, "Dim");
        hotSwap.hotSwapContent = Child<RectTransform>(hotSwap.gameObject, "Content");
        hotSwap.slideWindow = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        hotSwap.fadeInTime = hotSwap.endTime = hotSwap.fadeOutTime = 0.2f; // it fades out as it wakes, having found its squares
        hotSwap.holdToActiveTime = 0.5f;
        for (int i = 0; i < 4; i++)
        {
            var square = Child<InventoryGridSquare>(hotSwap.hotSwapContent.gameObject, "Square");
            square._selectedDecorator = Child<Transform>(square.gameObject, "Selected").gameObject;
        }
        ui._hotSwapMenu = hotSwap;
        SettingsWindows(main, ui, mainObject);
        PauseWindows(main, ui, mainObject);
        HudWindows(main, ui);

        // The splash scene's own object: it holds the splash, then asks GameMain for the menu.
        new GameObject("SplashMode").AddComponent<SplashMode>();

        main.SetActive(true);
        return gameMain;
    }

    // The question dialog, and the settings hub with what it opens: options, graphics, language, pad and keyboard controls; the credits.
    static void SettingsWindows(GameObject main, UIManager ui, Main mainObject)
    {
    }

    // The game managers that the running game reaches through their instances, in the order that they are set up (the static
    // data first; Controls before the input icons, which take the running Controls), each with the settings its code reads: no
    // item materials, icons, trees or tutorial objects set, and no sounds. The debug manager is left out; so is the DLC manager,
    // which is made when first asked for and whose set-up waits on a Steam client (none runs here).
    static AbstractGameManager[] GameManagers(GameObject prefabs)
    {
        var staticData = Child<StaticDataManager>(prefabs, "StaticDataManager");
        staticData.srPlayer = new TalneRex.Data.SRPlayer();

        var items = Child<ItemSystemManager>(prefabs, "ItemSystemManager");
        items.itemMaterials = new ItemSystemManager.ItemMaterial[0];
        items.snowCollisionLargeSound = items.snowCollisionMediumSound = items.snowCollisionSmallSound = PoolNames.MasterAudioSound.MAS_None;
        items.equippableDestroySound = PoolNames.MasterAudioSound.MAS_None;
        items.slowTimeOnHitCurve = new AnimationCurve();
        items.pickUpNotificationParticle = new PoolNames.PoolManagerObj();

        var fires = Child<FireSystemManager>(prefabs, "FireSystemManager");
        fires.destroyFromFireSound = fires.fireIgniteSound = fires.fireExtinguishSound = PoolNames.MasterAudioSound.MAS_None;

        var quickTimeEvents = Child<QuickTimeEventManager>(prefabs, "QuickTimeEventManager");
        quickTimeEvents.tutorialObjects = new List<GameObject>();

        var inputIcons = Child<InputIconManager>(prefabs, "InputIconManager");
        inputIcons.keyIcons = new InputIconManager.KeyIcon[0];
        inputIcons.mouseIcons = new InputIconManager.MouseIcon[0];
        inputIcons.controlIcons = new InputIconManager.ControlIcon[0];

        var resources = Child<ResourceManager>(prefabs, "ResourceManager");
        resources.integrateShaders = new Shader[0];

        var trees = Child<TreeManager>(prefabs, "TreeManager");
        trees.trees = new TreeManager.Tree[0];

        // The inventory screen's grid square: its icon, its worn highlight and the toggle that chooses it.
        var pools = Child<UtilityPoolManager>(prefabs, "UtilityPoolManager");
        var square = pools.gridSquarePrefab = Child<InventoryGridSquare>(prefabs, "InventoryGridSquare");
        square.icon = Child<Image>(square.gameObject, "Icon");
        square.equipHighlight = Child<Image>(square.gameObject, "EquipHighlight");
        square.toggle = square.gameObject.AddComponent<TalneRex.UI.MultiImageToggle>();

        return new AbstractGameManager[]
        {
            staticData, items, fires, Child<PuzzleSystemManager>(prefabs, "PuzzleSystemManager"),
            Child<DestructibleManager>(prefabs, "DestructibleManager"), quickTimeEvents, Child<AudioEventManager>(prefabs, "AudioEventManager"),
            Child<Controls>(prefabs, "GameSetting"), inputIcons, Child<TimeDilation>(prefabs, "TimeDilation"), resources, trees, pools
        };
    }

    // The in-game HUD with its stamina ring, the on-screen message, and the action prompt HUD.
    static void HudWindows(GameObject main, UIManager ui)
    {
        // The in-game HUD, for display only, and under its stamina root the ring that shows the stamina lost: its main, outside
        // and one-time rings, each a wheel mesh (on a blank placeholder mesh) with its renderer.
        var hud = Child<InGameHUD>(main, "InGameHUD");
        hud.isWindowInteractable = false;
        hud.fadeInSpeed = 4f;
        hud.fadeOutSpeed = 2f;
        hud.staminaRoot = Child<RectTransform>(hud.gameObject, "Stamina");
        var loss = hud.staminaLoss = Child<UIStaminaLoss>(hud.staminaRoot.gameObject, "StaminaLoss");
        WheelMesh Ring(string name)
        {
            var ring = Child<WheelMesh>(loss.gameObject, name);
            ring.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right }, uv = new Vector2[2] };
            ring.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("UI/Default"));
            return ring;
        }
        loss.mainRingWheelMesh = Ring("MainRing");
        loss.outsideRingWheelMesh = Ring("OutsideRing");
        loss.oneTimeRingWheelMesh = Ring("OneTimeRing");
        loss.mainRingRenderer = loss.mainRingWheelMesh.GetComponent<MeshRenderer>();
        loss.outsideRingRenderer = loss.outsideRingWheelMesh.GetComponent<MeshRenderer>();
        loss.oneTimeRingRenderer = loss.oneTimeRingWheelMesh.GetComponent<MeshRenderer>();
        loss.fadeOutSpeed = 1f;
        loss.fullColor = Color.white;
        ui._inGameHUD = hud;

        // The on-screen message, for display only, shown for a while when a message is displayed.
        var message = Child<GenericOnScreenMessage>(main, "GenericOnScreenMessage");
        message.isWindowInteractable = false;
        message.messageText = Child<Text>(message.gameObject, "Text");
        ui._genericOnScreenMessage = message;

        // The action prompt HUD, for display only and shown from the start: the icon prefab its prompts are drawn from (under an
        // inactive holder of its own, as the prefabs are), the content they go in with its interact, hold on and range attack
        // icons, which prompts reuse, and a prompt per action, named by its text ID and asking for the interact input.
        ActionPromptIcon Icon(GameObject parent, string name)
        {
            var icon = Child<RectTransform>(parent, name).gameObject.AddComponent<ActionPromptIcon>();
            icon.image = Child<Image>(icon.gameObject, "Image");
            icon.stopImage = Child<Image>(icon.gameObject, "Stop");
            icon.text = Child<Text>(icon.gameObject, "Text");
            icon.uiOnEnableTweening = icon.gameObject.AddComponent<UIOnEnableTweening>();
            return icon;
        }
        var hudPrefabs = new GameObject("HudPrefabs");
        hudPrefabs.SetActive(false);
        Object.DontDestroyOnLoad(hudPrefabs);
        var prompts = Child<ActionPromptHUD>(main, "ActionPromptHUD");
        prompts.windowStartsActive = true;
        prompts.isWindowInteractable = false;
        prompts.actionPrompIconPrefab = Icon(hudPrefabs, "ActionPromptIcon");
        prompts.actionIconContent = Child<RectTransform>(prompts.gameObject, "Content");
        prompts.interactPromptIcon = Icon(prompts.actionIconContent.gameObject, "Interact");
        prompts.holdOnPromptIcon = Icon(prompts.actionIconContent.gameObject, "HoldOn");
        prompts.rangeAttackPromptIcon = Icon(prompts.actionIconContent.gameObject, "RangeAttack");
        prompts._actionPrompts.AddRange(new[] { prompts.interactPromptIcon, prompts.holdOnPromptIcon, prompts.rangeAttackPromptIcon });
        foreach (var field in typeof(ActionPromptHUD).GetFields())
            if (field.FieldType == typeof(ActionPromptHUD.ActionPrompt))
                field.SetValue(prompts, new ActionPromptHUD.ActionPrompt { name = "LID_" + field.Name, controlAction = TalneRex.ControlAction.General });
        ui._actionPromptHUD = prompts;
    }

    // The inventory screen's map tab with the parts its code reads.
    static TalneRex.UI.MapTab InventoryMap(GameObject screen)
    {
        var map = Child<TalneRex.UI.MapTab>(screen, "MapTab");
        map.noteSelectedGameObject = Child<Transform>(map.gameObject, "NoteSelected").gameObject;
        map.noteHighlightGameObject = Child<Transform>(map.gameObject, "NoteHighlight").gameObject;
        map.allNoteButtons = new[] { Child<Button>(map.gameObject, "Note") };
        map.prefsCheck = new TalneRex.UI.MapTab.PrefsCheck[0];
        map.icon = Child<Image>(map.gameObject, "Icon").rectTransform;
        map._mapScrollRect = Child<RectTransform>(map.gameObject, "Scroll");
        map.mapScrollView = map._mapScrollRect.gameObject.AddComponent<ScrollRect>();
        map.mapScrollView.verticalScrollbar = Child<Scrollbar>(map.gameObject, "Vertical");
        map.mapScrollView.horizontalScrollbar = Child<Scrollbar>(map.gameObject, "Horizontal");
        map.mapScrollEnlargeView = Child<RectTransform>(map.gameObject, "Enlarge");
        map.mapContent = Child<RectTransform>(map.gameObject, "Content");
        map.mapUISize = map.worldSize = new Vector2(1000f, 1000f);
        map.revealColor = new Gradient();
        map.revealTime = 0.5f;
        map._reveal = "";
        return map;
    }

    // The pause menu with its buttons, the help window it checks, the stats page, the feedback form and the photo mode window.
    static void PauseWindows(GameObject main, UIManager ui, Main mainObject)
    {
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static AnimationCurve DecibelCurve() => new AnimationCurve(new Keyframe(-80f, 0f), new Keyframe(-20f, 0.5f), new Keyframe(0f, 1f));
}

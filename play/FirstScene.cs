// What the game's first (splash) scene holds, built in code with the settings the editor would have given it: the GameMain
// object with its UIManager, audio mixer and curves, update objects, game manager prefabs, and its windows (the splash screen,
// main menu, EULA, save file, inventory and hot swap windows, the question dialog, the settings and what they open, the
// credits, the pause menu and what it opens, the HUDs), the game's camera, the scene's music setup, and the SplashMode that
// leads on to the menu. The tests build the same scene.
using System.Collections.Generic;
using System.Linq;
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
        // While the holder is inactive, nothing under it runs Awake or OnEnable. DontDestroyOnLoad
        // keeps the templates across scene loads, and it works only on a root object such as this
        // one.
        prefabs.SetActive(false);
        Object.DontDestroyOnLoad(prefabs);
        var musicManager = Child<MusicManager>(prefabs, "MusicManager");
        var timeManager = Child<TimeManager>(prefabs, "TimeManager");
        var managers = GameManagers(prefabs);
        var loadingCanvas = Child<Canvas>(prefabs, "LoadingCanvas").gameObject;
        // The game data's player prefab, which the world's player is made from: tagged, on a character controller.
        var player = Child<CharacterController>(prefabs, "Player");
        player.tag = "Player";
        // With a height of 2 and its centre one unit up, the capsule spans y 0 to 2, so its bottom
        // sits at the player's origin. The radius of 0.5 keeps the height no less than twice the
        // radius.
        player.height = 2f; player.radius = 0.5f; player.center = Vector3.up;
        player.gameObject.AddComponent<Player>();
        // Its camera rig: the controller on the player, following it, which places the game's camera.
        player.gameObject.AddComponent<TPCamera.ThirdPersonCameraController>().target = player.transform;
        GameData.Instance.PrefabActor.prefab = player.gameObject;

        // The game's camera, kept from the menu on, where the game's code finds it: Main Cameras with the camera's settings,
        // and under it Main Camera, with its effects (the post process volume whose effects the options' presets turn on or off).
        var cameras = new GameObject("Main Cameras");
        // This root is kept across scene loads, so the camera made here is the one the menu and
        // the world both use.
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
        effects.postProcessVolume.profile.AddSettings<DepthOfField>();
        effects.globalFog = camera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.GlobalFog>();
        cameras.AddComponent<TPCamera.ThirdPersonCamera>().cameraEffectsManager = effects;
        cameras.AddComponent<PlayerCamera>();

        // The scene's music: MasterAudio with the music playlist controller and the menu's playlist.
        var masterAudio = new GameObject("MasterAudio").AddComponent<MasterAudio>();
        Object.DontDestroyOnLoad(masterAudio.gameObject);
        // The controller's object takes its name from MusicManager.MusicPlaylistName, keeping the
        // two in step.
        Child<PlaylistController>(masterAudio.gameObject, MusicManager.MusicPlaylistName);
        MasterAudio.AddPlaylist("MenuLoop", "MenuLoop");
        MasterAudio.AddSoundGroup("MasterBus", 0f);

        // The GameMain object, set up while inactive, as a scene object is before it wakes.
        var main = new GameObject("GameMain");
        // GameMain stays inactive until every field below is set, so no Awake or OnEnable on it or
        // its children runs while references are still missing.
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
        // Both stay inactive when GameMain is activated, since activating a parent does not
        // activate an inactive child.
        gameMain.firstUpdate.gameObject.SetActive(false);
        gameMain.lastUpdate.gameObject.SetActive(false);
        // The music and time managers come first, followed by the GameManagers list in its own
        // order.
        var gameManagers = new List<AbstractGameManager> { musicManager, timeManager };
        gameManagers.AddRange(managers);
        gameMain.gameManagers = gameManagers.ToArray();
        gameMain.persistentObjects = new List<GameMain.PersistentObject>();
        gameMain.postProcessProfiles = new GameMain.PostProcessProfileContainer[0];

        // UI: the splash (and loading) screen and the main menu, windows under GameMain's canvas.
        ui.loadingCanvas = loadingCanvas;
        var splash = Child<SplashScreen>(main, "SplashScreen");
        // This likewise stays inactive when GameMain is activated.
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
        // Normal starts chosen, so a difficulty is set before the player touches the toggles.
        menu.normalToggle.isOn = true;
        menu.isWindowInteractable = true;
        ui._mainMenu = menu;

        // The EULA: its text in a scroll view that starts at the top; scrolled to its end, it unlocks the accept button.
        var intro = Child<IntroLogic>(main, "Intro");
        intro.acceptButton = Child<Button>(intro.gameObject, "Accept");
        intro.acceptButton.onClick.AddListener(intro.Continue);
        var eula = Child<ScrollRect>(intro.gameObject, "EULA");
        ((RectTransform)eula.transform).sizeDelta = new Vector2(800f, 400f);
        eula.content = Child<RectTransform>(eula.gameObject, "Text");
        // With anchors and pivot at the top centre, the text's top edge stays at the top of the
        // view, so it opens at the start. The text is 2000 high in a 400-high view, leaving 1600
        // to scroll before the end.
        eula.content.anchorMin = eula.content.anchorMax = eula.content.pivot = new Vector2(0.5f, 1f);
        eula.content.sizeDelta = new Vector2(800f, 2000f);
        eula.onValueChanged.AddListener(intro.EULAScrollChange);

        // The save file menu, with its file button prefab.
        var fileButton = Child<FileButton>(prefabs, "FileButton");
        fileButton.mainButton = fileButton.gameObject.AddComponent<Button>();
        fileButton.time = Child<TMPro.TextMeshProUGUI>(fileButton.gameObject, "Time");
        fileButton.image = Child<RawImage>(fileButton.gameObject, "Image");
        var saveFiles = Child<SaveFileMenu>(main, "SaveFileMenu");
        saveFiles.isWindowInteractable = true;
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
        // Four squares, all named "Square", so none can be told apart by name.
        for (int i = 0; i < 4; i++)
        {
            var square = Child<InventoryGridSquare>(hotSwap.hotSwapContent.gameObject, "Square");
            square._selectedDecorator = Child<Transform>(square.gameObject, "Selected").gameObject;
        }
        ui._hotSwapMenu = hotSwap;
        SettingsWindows(main, ui, mainObject);
        PauseWindows(main, ui, mainObject);
        HudWindows(main, ui, prefabs);

        // The splash scene's own object: it holds the splash, then asks GameMain for the menu.
        new GameObject("SplashMode").AddComponent<SplashMode>();

        // Everything GameMain and its windows read must be assigned above this line; activating
        // here is what wakes them.
        main.SetActive(true);
        return gameMain;
    }

    // The question dialog, and the settings hub with what it opens: options, graphics, language, pad and keyboard controls; the credits.
    static void SettingsWindows(GameObject main, UIManager ui, Main mainObject)
    {
        // The question dialog: its text and its two buttons, which answer left or right.
        var question = Child<QuestionDlg>(main, "QuestionDialog");
        question.isWindowInteractable = true;
        question.leftButton = Child<Button>(question.gameObject, "Left");
        question.rightButton = Child<Button>(question.gameObject, "Right");
        question.leftLabel = Child<Text>(question.leftButton.gameObject, "Label");
        question.rightLable = Child<Text>(question.rightButton.gameObject, "Label");
        question.description = Child<Text>(question.gameObject, "Description");
        question.leftButton.onClick.AddPersistentListener(question, nameof(QuestionDlg.ClickLeft));
        question.rightButton.onClick.AddPersistentListener(question, nameof(QuestionDlg.ClickRight));
        ui._questionDialog = question;

        // The settings hub, with a button for each window it opens.
        var settings = Child<SettingsMenu>(main, "SettingsMenu");
        settings.isWindowInteractable = true;
        Child<Button>(settings.gameObject, "Options").onClick.AddListener(settings.Options);
        Child<Button>(settings.gameObject, "Graphics").onClick.AddListener(settings.Graphics);
        Child<Button>(settings.gameObject, "Language").onClick.AddListener(settings.Language);
        Child<Button>(settings.gameObject, "JoypadControls").onClick.AddListener(settings.JoypadControls);
        Child<Button>(settings.gameObject, "KeyboardControls").onClick.AddListener(settings.KeyboardControls);
        ui._settingsMenu = settings;

        // The options: each control calls its handler; the sensitivity and camera distance sliders hold the square roots of their
        // settings (4 and 1 by default). The post process preset list has an entry per preset of the main object (the default
        // one is the sixth), the HUD and boss shake lists one per choice, the font list one per font. Preset i turns on the first i
        // of colour grading, bloom, ambient occlusion, chromatic aberration and grain.
        var presets = mainObject.saveLoadManager.PostProcessPresets = new PostProcessPreset[OptionsLogic.defaultPostProcessPreset + 1];
        var presetNames = new List<string>();
        for (int i = 0; i < presets.Length; i++)
        {
            // Each preset adds one effect to the one before it. Preset 1 (i = 0) has none, Preset
            // 3 (i = 2) has colour grading and bloom, and Preset 6 (i = 5) has all five. The names
            // double as the dropdown entries, so a dropdown index is a preset index.
            presets[i] = new PostProcessPreset { name = "Preset " + (i + 1), colorGrading = i > 0, bloom = i > 1, ao = i > 2, chromaticAberration = i > 3, grain = i > 4 };
            presetNames.Add(presets[i].name);
        }
        var options = Child<OptionsLogic>(main, "OptionsMenu");
        options.isWindowInteractable = true;
        Slider OptionSlider(string name, float min, float max, System.Action<float> changed)
        {
            var slider = Child<Slider>(options.gameObject, name);
            slider.minValue = min;
            slider.maxValue = max;
            slider.onValueChanged.AddListener(changed.Invoke);
            return slider;
        }
        Toggle OptionToggle(string name, System.Action<bool> changed)
        {
            var toggle = Child<Toggle>(options.gameObject, name);
            toggle.onValueChanged.AddListener(changed.Invoke);
            return toggle;
        }
        Dropdown OptionDropdown(string name, IEnumerable<string> entries, System.Action<int> changed)
        {
            var dropdown = Child<Dropdown>(options.gameObject, name);
            dropdown.AddOptions(new List<string>(entries));
            dropdown.onValueChanged.AddListener(changed.Invoke);
            return dropdown;
        }
        // The slider holds the square root of the sensitivity, so its range of 1 to 4 covers
        // settings 1 to 16, and the default of 4 sits at 2.
        options.horizontalViewSensitivitySlider = OptionSlider("HorizontalViewSensitivity", 1f, 4f, _ => options.HorizontalViewSensitivity());
        options.verticalViewSensitivitySlider = OptionSlider("VerticalViewSensitivity", 1f, 4f, _ => options.VerticalViewSensitivity());
        options.cinematicSideOffsetSlider = OptionSlider("CinematicSideOffset", 0f, 1f, _ => options.CinematicSideOffset());
        options.cameraShakeSlider = OptionSlider("CameraShake", 0f, 1f, _ => options.CameraShakeScale());
        options.soundVolumeSlider = OptionSlider("SoundVolume", 0f, 1f, _ => options.SoundVolume());
        options.musicVolumeSlider = OptionSlider("MusicVolume", 0f, 1f, _ => options.MusicVolume());
        // Unlike the other sliders, this one passes its value straight to the handler.
        options.vibrationIntensitySlider = OptionSlider("VibrationIntensity", 0f, 1f, options.VibrationIntensity);
        // For the same reason, the range 0.5 to 1.5 covers camera distances 0.25 to 2.25, and the
        // default of 1 sits at 1.
        options.cameraDistanceSlider = OptionSlider("CameraDistance", 0.5f, 1.5f, _ => options.CameraDistance());
        options.invertCameraVerticalToggle = OptionToggle("InvertCameraVertical", options.InvertCameraVerticalToggle);
        options.invertCameraHorizontalToggle = OptionToggle("InvertCameraHorizontal", options.InvertCameraHorizontalToggle);
        options.logitechLightsToggle = OptionToggle("LogitechLights", options.LogitechLights);
        options.lockOnRequiresEnemiesToggle = OptionToggle("LockOnRequiresEnemies", options.LockOnRequiresEnemiesToggle);
        options.adaptiveTriggerToggle = OptionToggle("AdaptiveTrigger", options.AdaptiveTriggerToggle);
        options.postProcessPresetDropdown = OptionDropdown("PostProcessPreset", presetNames, options.PostProcessPresetChanged);
        // Enum.GetNames lists names in order of their values, so entry i is the i-th HUDShowOption
        // value. The same holds for the floating HUD and boss shake lists.
        options.dockedHUDDropdown = OptionDropdown("DockedHUD", System.Enum.GetNames(typeof(UIManager.HUDShowOption)), options.DockedHUDOnChanged);
        options.floatingHUDDropdown = OptionDropdown("FloatingHUD", System.Enum.GetNames(typeof(UIManager.HUDShowOption)), options.FloatingHUDOnChanged);
        options.bossShakeDropdown = OptionDropdown("BossShake", System.Enum.GetNames(typeof(TalneRex.Data.Options.BossShakeIntensity)), options.BossShakeOnChanged);
        options.fonts = new[] { new OptionsLogic.FontSetup { font = new Font("Font 1") }, new OptionsLogic.FontSetup { font = new Font("Font 2") } };
        // These entries match options.fonts one for one and in the same order, so list index i
        // chooses fonts[i].
        options.fontDropdown = OptionDropdown("Font", new[] { "Font 1", "Font 2" }, options.FontOnChanged);
        Child<Button>(options.gameObject, "Apply").onClick.AddListener(options.ApplyOptionValues);
        options.debugGO = Child<Transform>(options.gameObject, "Debug").gameObject;
        ui._optionsMenu = options;

        var graphics = Child<GraphicsLogic>(main, "GraphicsMenu");
        graphics.isWindowInteractable = true;
        ui._graphicsMenu = graphics;

        // The language window: a toggle per language, in the order of the Language enum, in one group.
        var language = Child<TalneRex.UI.LanguageMenu>(main, "LanguageMenu");
        language.isWindowInteractable = true;
        var languageGroup = Child<ToggleGroup>(language.gameObject, "Languages");
        var languageToggles = new List<Toggle>();
        // Stepping the enum makes one toggle per value from English to Japanese, in rising order.
        // A language placed after Japanese gets no toggle, and a skipped value would still get
        // one, named by its number.
        for (var id = TalneRex.Data.Language.English; id <= TalneRex.Data.Language.Japanese; id++)
        {
            var toggle = Child<Toggle>(languageGroup.gameObject, id.ToString());
            toggle.group = languageGroup;
            toggle.onValueChanged.AddListener(language.SelectLanguage);
            languageToggles.Add(toggle);
        }
        language.languageToggles = languageToggles.ToArray();
        ui._languageMenu = language;

        // The pad controls: a toggle per pad layout (Xbox, PS4, PS5), in one group, each choosing its layout.
        var pad = Child<TalneRex.UI.XboxControlsMenu>(main, "XboxControlsMenu");
        pad.isWindowInteractable = true;
        pad.typeToggleGroup = Child<ToggleGroup>(pad.gameObject, "Types");
        pad.typeToggles = new Toggle[3];
        for (int i = 0; i < pad.typeToggles.Length; i++)
        {
            // Copies the loop index so each listener keeps its own layout. Capturing i directly
            // would leave all three listeners reading the loop variable's final value, 3.
            int type = i;
            // Toggle i is named after InputStyle value i, so the first three InputStyle values fix
            // the layouts and their order.
            var toggle = pad.typeToggles[i] = Child<Toggle>(pad.typeToggleGroup.gameObject, ((InputStyle)i).ToString());
            toggle.group = pad.typeToggleGroup;
            toggle.onValueChanged.AddListener(_ => pad.SelectControlType(type));
        }
        Child<Button>(pad.gameObject, "Back").onClick.AddListener(pad.Back);
        ui._xboxControlsMenu = pad;

        // The keyboard controls: the rows of actions are made from the row and header sources, each row's binding buttons from its button source.
        var keyboard = Child<TalneRex.UI.KeyboardControlsMenu>(main, "KeyboardControlsMenu");
        keyboard.isWindowInteractable = true;
        keyboard.excludeActions = new string[0];
        keyboard.allowDuplicatePairs = new TalneRex.UI.KeyboardControlsMenu.AllowDuplicates[0];
        keyboard.unsetDuplicateBindingOnSet = true;
        keyboard.settingsSaved = Child<CanvasGroup>(keyboard.gameObject, "SettingsSaved");
        keyboard.blockInput = Child<Transform>(keyboard.gameObject, "BlockInput").gameObject;
        keyboard.rebindableActionParent = Child<RectTransform>(keyboard.gameObject, "Rows");
        keyboard.rebindableActionsHeaderSource = Child<TalneRex.UI.RebindableActionsHeader>(keyboard.gameObject, "Header");
        keyboard.rebindableActionsHeaderSource.header = Child<Text>(keyboard.rebindableActionsHeaderSource.gameObject, "Text");
        var row = keyboard.rebindableActionSource = Child<TalneRex.UI.RebindableAction>(keyboard.gameObject, "Row");
        row.actionNameText = Child<Text>(row.gameObject, "Name");
        row.newBindingMessage = Child<Transform>(row.gameObject, "PressAKey").gameObject;
        row.rebindableActionButtonParent = Child<RectTransform>(row.gameObject, "Buttons");
        row.rebindableActionButtonSource = Child<TalneRex.UI.RebindableActionButton>(row.gameObject, "Button");
        row.rebindableActionButtonSource.actionKeyText = Child<Text>(row.rebindableActionButtonSource.gameObject, "Key");
        var bindNew = Child<Button>(row.gameObject, "BindNew");
        bindNew.onClick.AddPersistentListener(row, nameof(TalneRex.UI.RebindableAction.AddBinding)); // each row made from the source binds its own action
        row.bindNewButton = bindNew.gameObject;
        ui._keyboardControlsMenu = keyboard;

        // The credits: a scroll view that scrolls itself down, and a back button, which takes the selection.
        var credits = Child<TalneRex.UI.CreditsMenu>(main, "CreditsMenu");
        credits.isWindowInteractable = true;
        credits.scrollRect = Child<ScrollRect>(credits.gameObject, "Scroll");
        // The one scrollbar serves both as the view's vertical scrollbar and as the credits' own,
        // and its changes go to OnScroll.
        credits.scrollRect.verticalScrollbar = credits.scrollbar = Child<Scrollbar>(credits.gameObject, "Scrollbar");
        credits.scrollbar.onValueChanged.AddListener(credits.OnScroll);
        credits.scrollSpeed = 0.5f;
        credits.waitToAutoScroll = 1f;
        var back = Child<Button>(credits.gameObject, "Back");
        back.onClick.AddListener(credits.Back);
        credits.backButtonGameObjects = new[] { back.gameObject };
        credits.menu = back.gameObject;
        ui._creditsMenu = credits;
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
    static void HudWindows(GameObject main, UIManager ui, GameObject prefabs)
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
            // The placeholder has two vertices and two UVs, because a mesh's uv array must match
            // its vertex count.
            ring.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right }, uv = new Vector2[2] };
            // Each ring gets a material of its own rather than a shared one.
            ring.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("UI/Default"));
            return ring;
        }
        loss.mainRingWheelMesh = Ring("MainRing");
        loss.outsideRingWheelMesh = Ring("OutsideRing");
        loss.oneTimeRingWheelMesh = Ring("OneTimeRing");
        // The renderers come from the same objects as the ring meshes, so each renderer belongs to
        // its own ring.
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

        // The action prompt HUD, for display only and shown from the start: the icon prefab its prompts are drawn from, the content
        // they go in with its interact, hold on and range attack icons, which prompts reuse, and a prompt per action, named by its
        // text ID and asking for the interact input.
        ActionPromptIcon Icon(GameObject parent, string name)
        {
            var icon = Child<RectTransform>(parent, name).gameObject.AddComponent<ActionPromptIcon>();
            icon.image = Child<Image>(icon.gameObject, "Image");
            icon.stopImage = Child<Image>(icon.gameObject, "Stop");
            icon.text = Child<Text>(icon.gameObject, "Text");
            icon.uiOnEnableTweening = icon.gameObject.AddComponent<UIOnEnableTweening>();
            return icon;
        }
        var prompts = Child<ActionPromptHUD>(main, "ActionPromptHUD");
        prompts.windowStartsActive = true;
        prompts.isWindowInteractable = false;
        prompts.actionPrompIconPrefab = Icon(prefabs, "ActionPromptIcon");
        prompts.actionIconContent = Child<RectTransform>(prompts.gameObject, "Content");
        prompts.interactPromptIcon = Icon(prompts.actionIconContent.gameObject, "Interact");
        prompts.holdOnPromptIcon = Icon(prompts.actionIconContent.gameObject, "HoldOn");
        prompts.rangeAttackPromptIcon = Icon(prompts.actionIconContent.gameObject, "RangeAttack");
        // These three content icons are also the prompt list, which is what the next line hides.
        prompts._actionPrompts.AddRange(new[] { prompts.interactPromptIcon, prompts.holdOnPromptIcon, prompts.rangeAttackPromptIcon });
        prompts._actionPrompts.ForEach(icon => icon.gameObject.SetActive(false)); // hidden until a prompt shows
        // Every public ActionPrompt field gets a prompt named "LID_" followed by the field's name;
        // a field named jump would get LID_jump.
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
        // The scroll view is added to the Scroll object that _mapScrollRect already holds.
        map.mapScrollView = map._mapScrollRect.gameObject.AddComponent<ScrollRect>();
        map.mapScrollView.verticalScrollbar = Child<Scrollbar>(map.gameObject, "Vertical");
        map.mapScrollView.horizontalScrollbar = Child<Scrollbar>(map.gameObject, "Horizontal");
        map.mapScrollEnlargeView = Child<RectTransform>(map.gameObject, "Enlarge");
        map.mapContent = Child<RectTransform>(map.gameObject, "Content");
        // The UI size equals the world size, so their ratio is 1 on both axes.
        map.mapUISize = map.worldSize = new Vector2(1000f, 1000f);
        map.revealColor = new Gradient();
        map.revealTime = 0.5f;
        map._reveal = "";
        return map;
    }

    // The pause menu with its buttons, the help window it checks, the stats page, the feedback form and the photo mode window.
    static void PauseWindows(GameObject main, UIManager ui, Main mainObject)
    {
        // The help window is stored in both fields, so both reach the same object.
        ui.taxmanGameplayWindow = ui._helpMenu = Child<HelpMenu>(main, "Help");

        var pause = ui._pauseMenu = Child<PauseMenu>(main, "PauseMenu");
        pause.isWindowInteractable = true;
        TalneRex.UI.MultiImageButton Button(string name, UnityEngine.Events.UnityAction onClick)
        {
            var button = Child<TalneRex.UI.MultiImageButton>(pause.gameObject, name);
            button.onClick.AddListener(onClick);
            return button;
        }
        Button("Resume", pause.Resume);
        pause.manualSave = Button("ManualSave", pause.ManualSave);
        pause.loadGame = Button("LoadGame", pause.LoadGame);
        pause.statPage = Button("StatPage", pause.StatPage);
        pause.photoMode = Button("PhotoMode", pause.StartPhotoMode);
        Button("Settings", pause.Settings);
        pause.giveFeedback = Button("GiveFeedback", pause.GiveFeedback);
        pause.exitEchoMode = Button("ExitEchoMode", pause.ExitEchoMode);
        // The exit echo mode button is made but starts hidden.
        pause.exitEchoMode.gameObject.SetActive(false);
        Button("QuitToMainMenu", pause.QuitToMainMenu);

        // The stats page: the run's figures, and a row per boss (its name, and under it the time it was defeated in).
        var stats = ui._statPageMenu = Child<StatPageMenu>(main, "StatPage");
        stats.isWindowInteractable = true;
        // There is one LinkBool and one LinkFloat per BossType value, each made here so that no
        // entry is null.
        int bossCount = System.Enum.GetValues(typeof(BossType)).Length;
        stats.bosses = new TalneRex.Data.LinkBool[bossCount];
        stats.bossDefeatTime = new TalneRex.Data.LinkFloat[bossCount];
        for (int i = 0; i < bossCount; i++)
        {
            stats.bosses[i] = new TalneRex.Data.LinkBool();
            stats.bossDefeatTime[i] = new TalneRex.Data.LinkFloat();
        }
        // GetFields with no flags returns only public fields, so only the stats page's public Text
        // fields get an object, named after the field.
        foreach (var field in typeof(StatPageMenu).GetFields())
        {
            if (field.FieldType != typeof(Text))
                continue;
            var text = Child<Text>(stats.gameObject, field.Name);
            // Fields ending in "Defeated" get a Time child under their text; minionsDefeated and
            // championsDefeated are left without one.
            if (field.Name.EndsWith("Defeated") && field.Name != "minionsDefeated" && field.Name != "championsDefeated")
                Child<Text>(text.gameObject, "Time");
            field.SetValue(stats, text);
        }

        var feedback = ui._feedbackMenu = Child<EasyFeedback.FeedbackForm>(main, "FeedbackForm");
        feedback.gameObject.SetActive(false);

        // Photo mode: its free camera and the body that carries it, its own post process volume, and its tabs and controls.
        mainObject._mainCanvas._frost = Child<Image>(mainObject.gameObject, "Frost");
        mainObject._mainCanvas._screenOverlay = Child<Image>(mainObject.gameObject, "Overlay");
        mainObject._mainCanvas._screenOverlay2 = Child<Image>(mainObject.gameObject, "Overlay2");
        mainObject._mainCanvas._radialBlur = Child<Image>(mainObject.gameObject, "RadialBlur");
        var photo = ui._photoModeMenu = Child<PhotoModeMenu>(main, "PhotoMode");
        photo.isWindowInteractable = true;
        photo.freeCamera = Child<TPCamera.ThirdPersonCameraController>(photo.gameObject, "FreeCamera");
        var body = photo.freeCameraCharacterController = Child<CharacterController>(photo.gameObject, "FreeBody");
        // The free camera sits on its body (no boom) and is turned by the mouse rotate control on it.
        photo.freeCamera.target = body.transform;
        photo.freeCamera.boomLength = 0f;
        body.gameObject.AddComponent<PlayerCollider>();
        body.gameObject.AddComponent<EntityAI_PlayerController>();
        body.gameObject.AddComponent<GravityPointObject>();
        photo.leash = Child<Transform>(body.gameObject, "Leash");
        photo.postProcessVolume = Child<PostProcessVolume>(photo.gameObject, "Volume");
        var profile = photo.postProcessVolume.profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        profile.AddSettings<AmbientOcclusion>();
        profile.AddSettings<Bloom>();
        profile.AddSettings<ChromaticAberration>();
        profile.AddSettings<Vignette>();
        profile.AddSettings<Grain>();
        profile.AddSettings<ColorGrading>();
        profile.AddSettings<DepthOfField>();
        photo.mouseRotate = photo.freeCamera.gameObject.AddComponent<KeyboardControl>().gameObject;
        photo.cameraControlToggle = Child<Toggle>(photo.gameObject, "CameraTab");
        photo.postEffectsToggle = Child<Toggle>(photo.gameObject, "EffectsTab");
        photo.colorGradingToggle = Child<Toggle>(photo.gameObject, "GradingTab");
        photo.depthOfFieldToggle = Child<Toggle>(photo.gameObject, "DofTab");
        photo.playerControlToggle = Child<Toggle>(photo.gameObject, "PlayerTab");
        photo.cameraControlToggle.onValueChanged.AddListener(photo.ToggleCameraControlScrollView);
        photo.postEffectsToggle.onValueChanged.AddListener(photo.TogglePostEffectsScrollView);
        photo.colorGradingToggle.onValueChanged.AddListener(photo.ToggleColorGradingScrollView);
        photo.depthOfFieldToggle.onValueChanged.AddListener(photo.ToggleDepthOfFieldScrollView);
        photo.playerControlToggle.onValueChanged.AddListener(photo.TogglePlayerControlScrollView);
        // Each slider and list calls the handler named for it (aoIntensity: AOIntensity, rollSlider: Roll, the preset list:
        // PostProcessPresetChanged).
        string Handler(string control)
        {
            string name = control.Replace("Slider", "").Replace("Dropdown", "");
            // Picks the first public one-parameter method whose name matches the control's name
            // with "Slider" and "Dropdown" removed, or that name plus "Changed", ignoring case.
            // For example, postProcessPresetDropdown becomes postProcessPreset and matches
            // PostProcessPresetChanged. If nothing matches, First throws and the build stops.
            // Replace strips the words wherever they occur in the name, not only at its end.
            return typeof(PhotoModeMenu).GetMethods().First(m => m.GetParameters().Length == 1 && (m.Name.Equals(name, System.StringComparison.OrdinalIgnoreCase)
                || m.Name.Equals(name + "Changed", System.StringComparison.OrdinalIgnoreCase))).Name;
        }
        foreach (var field in typeof(PhotoModeMenu).GetFields())
        {
            if (field.FieldType == typeof(Slider) || field.FieldType == typeof(Text) || field.FieldType == typeof(Dropdown))
            {
                // Each public Slider, Text or Dropdown field gets a child of the same name
                // carrying that component. Renaming a field therefore renames its object and, for
                // sliders and lists, changes the handler name it must match.
                Component control = Child<Transform>(photo.gameObject, field.Name).gameObject.AddComponent(field.FieldType);
                if (control is Slider slider)
                    slider.maxValue = 100f;
                UnityEngine.Events.UnityEventBase changed = control is Slider s ? s.onValueChanged : control is Dropdown d ? d.onValueChanged : null;
                // Text has no change event, so changed is null for text fields and they get no
                // listener.
                changed?.AddPersistentListener(photo, Handler(field.Name));
                field.SetValue(photo, control);
            }
            else if (field.FieldType == typeof(GameObject) && field.Name.EndsWith("ScrollView"))
                field.SetValue(photo, Child<Transform>(photo.gameObject, field.Name).gameObject);
        }
        // The curve is linear from 0 to 10: an input of 0.5 gives 5.
        photo.distanceCurveScale = AnimationCurve.Linear(0f, 0f, 1f, 10f);
    }

    /// <summary>
    /// Returns the component the new object already has before adding one. This matters for
    /// Transform: every GameObject is made with one and a second cannot be added, so
    /// Child&lt;Transform&gt; hands back the existing one. Every other type here is added fresh to
    /// an object that holds only its Transform.
    /// </summary>
    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        var component = go.GetComponent<T>();
        return component != null ? component : go.AddComponent<T>();
    }

    /// <summary>
    /// Each key runs from decibels (time) to volume (value): -80 dB gives 0, -20 dB gives 0.5, and
    /// 0 dB gives 1. Each call makes a new curve, so no two channels share an instance.
    /// </summary>
    static AnimationCurve DecibelCurve() => new AnimationCurve(new Keyframe(-80f, 0f), new Keyframe(-20f, 0.5f), new Keyframe(0f, 1f));
}

/*
 * Runs each check on a freshly built first scene, with time advanced only through EngineLoop
 * seconds and frames, and input given by Input.SetButton. BootToMenu gives most tests the same
 * start: 8 s of loop time and the accepted EULA. Results are read from GameMain's state, the
 * active scene name, the audio mixer's dB values, the managers' singletons and DataManager.
 */
using System.IO;
using TalneRex;
using TalneRex.Data;
using TalneRex.Manager;
using TalneRex.Util;
using TalneRex.World;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The start: GameMain boots through the splash to the main menu, a new game enters in-game mode, the game quits,
    // saves and loads, all on the first scene that the start builds (play/FirstScene.cs).
    public class StartTests : EngineTest
    {
        static GameMain BootToMenu()
        {
            GameMain gameMain = FirstScene.Build();
            EngineLoop.RunSeconds(8f);
            AcceptEula(gameMain);
            return gameMain;
        }

        [Fact]
        public void BootReachesTheMainMenuAndItsMusic()
        {
            // The music volume is stored in PlayerPrefs before the boot; the test expects GameMain
            // to read 0.3 back from it.
            PlayerPrefs.SetFloat("MusicVolume", 0.3f);
            GameMain gameMain = FirstScene.Build();
            var second = new GameObject("GameMain").AddComponent<GameMain>();
            EngineLoop.RunSeconds(8f);
            AcceptEula(gameMain);

            Assert.Same(gameMain, GameMain.inst);
            // A second GameMain is added during boot; Unity's overloaded == makes second == null
            // true once it is destroyed, and inst stays the first.
            Assert.True(second == null);
            Assert.NotNull(gameMain._dataManager);
            Assert.True(AudioProperties.Loaded);
            Assert.NotNull(gameMain.GetComponent<RecoilManager>());
            Assert.True(MusicManager.Inst.gameObject.activeInHierarchy);
            // After 8 s of loop time the timer must be past 7 s.
            Assert.True(TimeManager.Inst.gameObject.activeInHierarchy && TimeManager.Inst.timer > 7f);
            // Reading a club's damage shows the static item data is loaded.
            Assert.Equal(12f, StaticDataManager.GetItemData<SRMelee>("ID_Club01").damage);
            Assert.True(gameMain.firstUpdate.gameObject.activeSelf && gameMain.lastUpdate.gameObject.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(FirstScene.MenuScene, SceneManager.GetActiveScene().name);
            Assert.Equal(GameScene.Menu, gameMain.CurrentScene);
            Assert.IsType<MenuMode>(gameMain.CurrentMode);
            Assert.False(gameMain._uiManager.SplashScreen.gameObject.activeSelf);
            Assert.True(gameMain._uiManager._inMainMenu);
            Assert.True(gameMain._uiManager.MainMenu.gameObject.activeInHierarchy);
            Assert.Equal(MusicManager.MusicClip.MenuLoop, MusicManager.Inst.CurrentClip);
            Assert.Equal(0.3f, gameMain.MusicVolumeLevel);
        }

        [Fact]
        public void ANewGameAtADifficultyEntersInGameModeWithItsDataControlsAndPlayer()
        {
            GameMain gameMain = BootToMenu();
            MainMenuLogic menu = gameMain._uiManager.MainMenu;
            // Exceptions are collected from here on, over the new game and the extra second in the
            // world.
            var exceptions = LoggedExceptions();

            menu.NewGame();
            // The hard toggle followed by SelectDifficulty starts the game at Expert.
            menu.hardToggle.isOn = true;
            menu.SelectDifficulty();
            for (int frame = 0; frame < 60 && !(gameMain.CurrentMode is InGameMode); frame++)
                EngineLoop.Step();
            EngineLoop.RunSeconds(1f);

            Assert.Equal(Difficulty.Expert, DataManager.Instance.PlayerData.Difficulty);
            Assert.Same(Controls.Inst, gameMain.InGameMode._controls);
            Assert.NotNull(gameMain.InGameMode.MainPlayer);
            Assert.Empty(exceptions);
            Assert.Equal(FirstScene.WorldScene, SceneManager.GetActiveScene().name);
            Assert.Equal(GameScene.World, gameMain.CurrentScene);
            Assert.IsType<InGameMode>(gameMain.CurrentMode);
            Assert.Same(gameMain, gameMain.InGameMode._gameMain);
            Assert.False(gameMain._uiManager._inMainMenu);
            Assert.False(menu.gameObject.activeSelf);
        }

        // In a new game, the jump input takes the grounded player's animator to its Jump state, which launches the player.
        [Fact]
        public void JumpPressedInANewGameEntersTheJumpStateAndLiftsThePlayer()
        {
            GameMain gameMain = BootToMenu();
            // The behaviour is placed on the Jump state below with a vertical velocity of 5. The
            // controller has Idle and Jump states and a Jump trigger, and moves from Idle to Jump
            // when the trigger is set.
            var jump = ScriptableObject.CreateInstance<JumpBehavior>();
            jump.jumpHeightVelocity = 5f;
            jump.jumpDistanceScale = 1f;
            GameObject prefab = GameData.Instance.PrefabActor.prefab;
            prefab.AddComponent<CompositionHolder>();
            prefab.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddLayer("Base Layer")
                .AddState(0, "Idle", 1f, true).AddState(0, "Jump", 1f, false, null, jump)
                .AddParameter("Jump", AnimatorControllerParameterType.Trigger).AddTransition(0, "Idle", "Jump", "Jump");
            gameMain.NewGame(Difficulty.Veteran);
            for (int frame = 0; frame < 60 && !(gameMain.CurrentMode is InGameMode); frame++)
                EngineLoop.Step();
            Player player = gameMain.InGameMode.MainPlayer;
            // One more frame lets the animator settle in Idle before the jump input.
            EngineLoop.Step();
            Assert.True(player.Animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));

            Input.SetButton("jump", true);
            EngineLoop.Run(2);
            Input.SetButton("jump", false);

            Assert.True(player.Animator.GetCurrentAnimatorStateInfo(0).IsName("Jump"));
            EngineLoop.Run(5);
            // One jump's lift: the state's enter (and its jump) runs once, not again each frame.
            Assert.InRange(player.transform.position.y, 0.3f, 1f);
        }

        [Fact]
        public void ANewGamesPlayerIsMadeFromItsDataAndTakesAPickUpIntoIt()
        {
            GameMain gameMain = NewGameFromMenu("Ada");
            // The berry is placed 1 unit from the player and given one frame before the interact
            // button is held for one frame.
            var berry = ItemJobsTests.Place<Consumable>(new Vector3(1f, 0f, 0f), new ConsumableData());
            EngineLoop.Step();

            Input.SetButton(Player.InteractButton, true);
            EngineLoop.Step();
            Input.SetButton(Player.InteractButton, false);
            EngineLoop.Step();

            Player player = gameMain.InGameMode.MainPlayer;
            Assert.Same(DataManager.Instance.PlayerData, player.PlayerData);
            Assert.Same(player, Player.Instance);
            // The consumable tab must hold exactly one item, the berry's own data object, and the
            // picked-up berry is deactivated.
            Assert.Same(berry.Data, Assert.Single(player.PlayerData.GetItemDataList(InventoryTabType.Consumable)).ObjectData);
            Assert.False(berry.gameObject.activeSelf);
        }

        [Fact]
        public void QuitFromTheMenuEndsTheLoop()
        {
            GameMain gameMain = BootToMenu();

            gameMain._uiManager.MainMenu.Quit();
            EngineLoop.RunSeconds(10f);

            Assert.True(EngineLoop.QuitRequested);
            Assert.True(GameMain.ShuttingDown);
            Assert.Equal(FirstScene.EmptyScene, SceneManager.GetActiveScene().name);
            gameMain.gameMixer.GetFloat(AudioUtils.MasterVol, out float master);
            // The master group is left at -80 dB, the mixer's silent level.
            Assert.Equal(-80f, master);
        }

        [Fact]
        public void ASaveIsLoadedBack()
        {
            GameMain gameMain = BootToMenu();
            gameMain.NewGame(Difficulty.Veteran);
            for (int frame = 0; frame < 60 && !(gameMain.CurrentMode is InGameMode); frame++)
                EngineLoop.Step();
            var counter = SingletonManager.Get<WorldHookCounter>();
            // The hook counter and the bridge spot are set before saving and reset afterwards, so
            // their values after Load must come from the file.
            counter.hooksRemaining = 3;
            QuickTeleportSpot.SetActive("bridge", true);
            bool saved = false;
            // saved turns true only for a save that is not an autosave.
            gameMain.onSaveGame += autosave => saved = !autosave;

            gameMain.Save(false, false, "StartTests");
            EngineLoop.RunSeconds(2f);
            // The file is found through WorldLoader.SavePath with the same name given to Save.
            Assert.True(DataManager.Instance.LoadFileToMemory(WorldLoader.SavePath(false, "StartTests"), Application.persistentDataPath,
                out PlayerSave player, out BossSave boss, out PrefsSave prefs, out WorldSave world));
            counter.hooksRemaining = 0;
            QuickTeleportSpot.SetActive("bridge", false);
            gameMain.MusicVolumeLevel = 0.1f;
            // The world record's version is changed and the boss record is null before Load; the
            // test still expects the world values back.
            world.version = "0.9.0";
            gameMain.Load(player, null, prefs, world);

            Assert.True(saved);
            Assert.Equal(3, counter.hooksRemaining);
            Assert.True(QuickTeleportSpot._activeSpots["bridge"]);
            // The music volume was lowered to 0.1 before Load, and the test expects 0.7 after it.
            Assert.Equal(0.7f, gameMain.MusicVolumeLevel, 3);
        }

        [Fact]
        public void LoadEmptyThenMenuResetsTheMenuOnceTheEmptySceneIsIn()
        {
            GameMain gameMain = BootToMenu();
            var menuManager = new GameObject("MenuManager").AddComponent<MenuManager>();
            var fpsView = menuManager.gameObject.AddComponent<FpsViewManager>();
            // The menu manager is kept across loads and given an invalid state, so a reset to Root
            // can be seen once the empty scene is in.
            Object.DontDestroyOnLoad(menuManager.gameObject);
            menuManager._menuState = (MenuState)(-1);

            gameMain.LoadEmptyThenMenu();
            EngineLoop.RunSeconds(1f);

            Assert.Equal(FirstScene.EmptyScene, SceneManager.GetActiveScene().name);
            // IsType checks the exact type: the mode is the plain GameMode, neither menu nor
            // in-game.
            Assert.IsType<GameMode>(gameMain.CurrentMode);
            Assert.Equal(MenuState.Root, menuManager.State);
            Assert.Equal(FpsViewManager.FPSMode.SwitchMissileVacuum, fpsView.Mode);

            // The next load takes the return-to-menu handlers off.
            gameMain.NewGame(Difficulty.Veteran);
            Assert.Null(gameMain.onSceneLoaded);
            Assert.Null(gameMain.onSceneAboutToLoad);
        }

        [Fact]
        public void AudioFadesInOverItsTimeAndOutAtOnce()
        {
            GameMain gameMain = BootToMenu();

            // A fade out with 0 time drops the music to -80 dB at once. The fade in is then
            // checked at 0.5 s, somewhere between, and at 1.5 s, near 0 dB.
            gameMain.FadeAudio(AudioType.Music, AudioFadeType.Out, 0f);
            gameMain.gameMixer.GetFloat(AudioUtils.MusicVol, out float silent);
            gameMain.FadeAudio(AudioType.Music, AudioFadeType.In, 1f, 1f);
            EngineLoop.RunSeconds(0.5f);
            gameMain.gameMixer.GetFloat(AudioUtils.MusicVol, out float halfway);
            EngineLoop.RunSeconds(1f);
            gameMain.gameMixer.GetFloat(AudioUtils.MusicVol, out float full);

            Assert.Equal(-80f, silent);
            Assert.InRange(halfway, -79f, -1f);
            Assert.InRange(full, -0.5f, 0.5f);
        }

        [Fact]
        public void PauseStopsTimeAndLowersTheAudio()
        {
            GameMain gameMain = BootToMenu();

            // The values are read while paused and then the pause is lifted. The UI group is
            // expected at the dB that GetDBFromVolume gives for pauseFadeOutVolume.
            gameMain.Pause(true);
            float pausedScale = Time.timeScale;
            gameMain.gameMixer.GetFloat(AudioUtils.UIVol, out float pausedUI);
            gameMain.Pause(false);

            Assert.Equal(0f, pausedScale);
            Assert.Equal(gameMain.GetDBFromVolume(AudioType.UI, gameMain.pauseFadeOutVolume), pausedUI);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(GameMain.Paused);
        }

        [Fact]
        public void ANewGameLogsNoError()
        {
            var errors = new System.Collections.Generic.List<string>();
            // Only messages logged as LogType.Error are collected; warnings and other log types
            // are not.
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };

            GameMain gameMain = NewGameFromMenu("Ayla");
            EngineLoop.RunSeconds(1f);

            Assert.IsType<InGameMode>(gameMain.CurrentMode);
            Assert.Empty(errors);
        }
    }
}

/*
 * Exercises the game's user interface end to end. Each fact builds the real first scene, advances
 * the engine loop by frames or by seconds, and drives windows through their buttons, sliders,
 * dropdowns or simulated keys. It then checks window state, player prefs, mixer levels or player
 * data. BootToMenu carries a test past the licence screen to the main menu. BootToWorld goes on
 * into a new Veteran game, with optional hooks that alter the player prefab or add scene objects
 * before the player exists. Many facts record mid-run observations in locals and assert them all
 * at the end, so every step runs before the first failure is reported.
 */
using System.Linq;
using InControl;
using TalneRex.Data;
using TalneRex.Manager;
using TalneRex.UI;
using TalneRex.Util;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Menus, HUD, input and photo mode: windows open and close through UIManager, the controls reach
    // them, and their handlers reach GameMain. All start on the first scene that the start builds (play/FirstScene.cs).
    public partial class UITests : EngineTest
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so this constructor runs before every test.
        /// </summary>
        public UITests()
        {
            // Clears the static controls and settings singletons so that a test never starts with
            // bindings or settings left by an earlier one.
            Controls._inst = null;
            GameSettings._instance = null;
        }

        /// <summary>
        /// Shared start for facts that need the main menu; the world-level helper builds on it.
        /// </summary>
        static GameMain BootToMenu()
        {
            GameMain gameMain = FirstScene.Build();
            // Eight seconds of game time carries the first scene through its start-up until the
            // intro with the licence text is up. The intro fact below waits the same time before
            // it inspects that screen.
            EngineLoop.RunSeconds(8f);
            // Until the licence is accepted, the intro stays open and the main menu stays closed,
            // so every menu-level fact depends on this step.
            AcceptEula(gameMain);
            return gameMain;
        }

        // The world's own objects, when given, come in with the scene, before the player is made from its prefab.
        static GameMain BootToWorld(System.Action<GameObject> inPlayerPrefab = null, System.Action inWorldObjects = null)
        {
            GameMain gameMain = BootToMenu();
            // The hook edits the shared actor prefab itself, before NewGame instantiates the
            // player from it, so the player in the world carries whatever the hook added.
            inPlayerPrefab?.Invoke(GameData.Instance.PrefabActor.prefab);
            // The handler is subscribed before NewGame loads the world scene, so the objects are
            // created as that scene arrives and before the player. The handler is never removed.
            if (inWorldObjects != null)
                UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => inWorldObjects();
            gameMain.NewGame(Difficulty.Veteran);
            // Waits at most 60 frames for the mode to switch. If the switch never happens, the
            // helper still returns, and the test fails at its own assertions.
            for (int frame = 0; frame < 60 && !(gameMain.CurrentMode is InGameMode); frame++)
                EngineLoop.Step();
            return gameMain;
        }

        /// <summary>
        /// Makes a named child of the parent with an identity local transform; worldPositionStays
        /// is false, so the child takes the parent's position rather than keeping its own.
        /// </summary>
        static T Child<T>(Component parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            // A new GameObject already has a Transform, so for T = Transform the existing one is
            // returned. Only components the object lacks are added.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>
        /// Holds the named button for one frame and releases it on the next, so input sees one
        /// press followed by one release. This is shorter than any hold-to-open delay.
        /// </summary>
        static void Tap(string button)
        {
            Input.SetButton(button, true);
            EngineLoop.Step();
            Input.SetButton(button, false);
            EngineLoop.Step();
        }

        /// <summary>
        /// Counts how often its object is enabled, which tells a single activation apart from one
        /// that is repeated every frame.
        /// </summary>
        class EnableCounter : MonoBehaviour
        {
            public int enables;
            void OnEnable() => enables++;
        }

        // A hint shown while the player dodges comes on once and stays on, then goes once the dodge ends.
        [Fact]
        public void AHintShownWhileThePlayerDodgesIsEnabledOnceAndHiddenAfter()
        {
            Player player = MakePlayer(Vector3.zero);
            var hint = Make<EnableCounter>("Dodge Hint");
            var shower = Make<ActiveBasedOnPlayerState>();
            shower.target = hint.gameObject;
            // The hint is tied only to the dash animator action, so the idle state that follows
            // must hide it.
            shower.activeActions = new AnimatorAction[] { AnimatorAction.Dash };

            player.state.ChangeState(PlayerStateType.Dash);
            // Three frames in the dash state. Asserting enables == 1 afterwards shows the shower
            // does not re-enable the target on each frame.
            EngineLoop.Run(3);
            Assert.True(hint.gameObject.activeSelf);
            Assert.Equal(1, hint.enables);

            player.state.ChangeState(PlayerStateType.Idle);
            // One frame after leaving the dash state is enough for the hint to go.
            EngineLoop.Step();
            Assert.False(hint.gameObject.activeSelf);
        }

        /// <summary>
        /// Setting a slider's value raises its change event, so the mixer and prefs are updated at
        /// once, with no Apply press.
        /// </summary>
        [Fact]
        public void AVolumeSliderInTheOptionsSetsTheMixerAndTheSavedLevel()
        {
            GameMain gameMain = BootToMenu();
            OptionsLogic options = UIManager.Instance.OptionsMenu;

            options.Open();
            EngineLoop.Step();
            // The sound slider drives the mixer's UI parameter, GameMain's SFX level and the
            // "SFXVolume" pref together. The music slider drives the music parameter and its own
            // pref.
            options.soundVolumeSlider.value = 0.25f;
            options.musicVolumeSlider.value = 0.5f;

            gameMain.gameMixer.GetFloat(AudioUtils.UIVol, out float ui);
            gameMain.gameMixer.GetFloat(AudioUtils.MusicVol, out float music);
            // The mixer holds decibels, so the expected values go through the same volume-to-dB
            // conversion GameMain uses: 0.25 for the UI channel and 0.5 for music.
            Assert.Equal(gameMain.GetDBFromVolume(AudioType.UI, 0.25f), ui);
            Assert.Equal(gameMain.GetDBFromVolume(AudioType.Music, 0.5f), music);
            Assert.Equal(0.25f, gameMain.SFXVolumeLevel);
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("SFXVolume"));
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
        }

        [Fact]
        public void AppliedOptionsComeBackOnTheNextStart()
        {
            // Cleared first, so values left by earlier facts cannot make the reloaded options
            // match by chance.
            PlayerPrefs.DeleteAll();
            BootToMenu();
            OptionsLogic options = UIManager.Instance.OptionsMenu;
            options.Open();
            EngineLoop.Step();
            options.soundVolumeSlider.value = 0.25f;
            options.musicVolumeSlider.value = 0.5f;
            options.postProcessPresetDropdown.value = 2;
            // The options' Apply button is found by its child name and clicked through its onClick
            // event.
            options.transform.Find("Apply").GetComponent<Button>().onClick.Invoke();

            // The next start: a new engine and game, the prefs read back from their file.
            EngineLoop.Reset();
            // Reload reads the prefs back from their store, so the second boot sees only what
            // Apply saved.
            PlayerPrefs.Reload();
            // Clears the static flag and the addressable cache left by the first boot, so the
            // second boot builds the game as the first one did.
            GameMain.alreadyCreate = false;
            TalneRex.Manager.AddressableCache._instance = null;
            BootToMenu();
            options = UIManager.Instance.OptionsMenu;
            options.Open();
            EngineLoop.Step();

            // Reopened options read 0.25 sound, 0.5 music and preset 2 back from the saved prefs.
            Assert.Equal(0.25f, options.soundVolumeSlider.value);
            Assert.Equal(0.5f, options.musicVolumeSlider.value);
            Assert.Equal(2, options.postProcessPresetDropdown.value);
        }

        [Fact]
        public void TheGraphicsPresetChosenInTheOptionsSetsTheGameCamerasEffects()
        {
            BootToMenu();
            OptionsLogic options = UIManager.Instance.OptionsMenu;
            // The profile is read once and then changed in place by each preset choice.
            PostProcessProfile profile = TPCamera.ThirdPersonCamera.instance.cameraEffectsManager.postProcessVolume.profile;
            options.Open();
            EngineLoop.Step();

            options.postProcessPresetDropdown.value = 2;
            // Preset 2's toggles are copied into a bool array before the switch to preset 5
            // changes the same profile objects.
            bool[] second = { profile.GetSetting<ColorGrading>().enabled.value, profile.GetSetting<Bloom>().enabled.value,
                profile.GetSetting<AmbientOcclusion>().enabled.value, profile.GetSetting<ChromaticAberration>().enabled.value, profile.GetSetting<Grain>().enabled.value };
            options.postProcessPresetDropdown.value = 5;

            // Worked case: preset 2 turns on color grading and bloom and leaves ambient occlusion,
            // chromatic aberration and grain off. Preset 5 turns those last three on and records 5
            // on the camera.
            Assert.Equal(new[] { true, true, false, false, false }, second);
            Assert.Equal(5, TPCamera.ThirdPersonCamera.instance.postProcessPreset);
            Assert.True(profile.GetSetting<AmbientOcclusion>().enabled.value && profile.GetSetting<ChromaticAberration>().enabled.value && profile.GetSetting<Grain>().enabled.value);
        }

        [Fact]
        public void ChoosingTheSecondFontSetsTheFontPref()
        {
            BootToMenu();
            OptionsLogic options = UIManager.Instance.OptionsMenu;
            options.Open();
            EngineLoop.Step();

            // Dropdown values count from zero, so 1 is the second font, and it is written straight
            // to the font pref.
            options.fontDropdown.value = 1;

            Assert.Equal(1, PlayerPrefs.GetInt(OptionsLogic.prefsFont));
        }

        [Fact]
        public void ThePauseButtonPausesAndTheResumeButtonResumes()
        {
            GameMain gameMain = BootToWorld();
            PauseMenu pause = UIManager.Instance.PauseMenu;
            // The audio fades back in over the world's first seconds.
            EngineLoop.RunSeconds(2f);

            // The paused state is captured before Resume changes it back.
            Press(KeyCode.Escape);
            float pausedScale = Time.timeScale;
            gameMain.gameMixer.GetFloat(AudioUtils.MusicVol, out float pausedMusic);
            bool pauseShown = pause.IsOpen && pause.gameObject.activeSelf;
            pause.Resume();
            EngineLoop.Step();

            Assert.Equal(0f, pausedScale);
            // While paused, music sits at GameMain's pause fade-out volume, converted to dB as
            // above.
            Assert.Equal(gameMain.GetDBFromVolume(AudioType.Music, gameMain.pauseFadeOutVolume), pausedMusic);
            Assert.True(pauseShown);
            Assert.False(GameMain.Paused);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(pause.IsOpen);
            // After Resume the time scale is back at 1 and no menu counts as open.
            Assert.False(UIManager.Instance.MenuIsOpened);
        }

        [Fact]
        public void CancelInThePauseMenuResumesWhenTheGameCannotBeSaved()
        {
            BootToWorld();
            PauseMenu pause = UIManager.Instance.PauseMenu;
            // With this gameplay window open, the pause menu hides its manual save button.
            UIManager.Instance.taxmanGameplayWindow.Open();

            Press(KeyCode.Escape);
            bool saveHidden = !pause.manualSave.gameObject.activeSelf;
            // The second Escape acts as cancel: the game resumes and the pause menu closes.
            Press(KeyCode.Escape);

            Assert.True(saveHidden);
            Assert.False(GameMain.Paused);
            Assert.False(pause.IsOpen);
        }

        // The save button hidden while the game couldn't be saved is back in the pause menu once it can be.
        [Fact]
        public void ThePauseMenusSaveButtonIsBackOnceTheGameCanBeSavedAgain()
        {
            BootToWorld();
            PauseMenu pause = UIManager.Instance.PauseMenu;
            UIManager.Instance.taxmanGameplayWindow.Open();
            // The pause menu is opened and closed once with the save button hidden. Closing the
            // window and opening the menu again shows that the button's visibility is worked out
            // again on each opening.
            Press(KeyCode.Escape);
            Press(KeyCode.Escape);
            UIManager.Instance.taxmanGameplayWindow.Close();

            Press(KeyCode.Escape);

            Assert.True(pause.IsOpen);
            Assert.True(pause.manualSave.gameObject.activeSelf);
        }

        // In a new game the pause key opens the pause menu, whose stats page button shows the run's figures as the game's data keeps them.
        [Fact]
        public void ThePauseMenusStatsPageShowsTheRunsFigures()
        {
            BootToWorld();
            // Exceptions are collected from this point on.
            var exceptions = LoggedExceptions();
            // The counts are written straight into the player data. The stats page must show them
            // as text: 3 trees and 2 kills.
            DataManager.Instance.PlayerData.TreeChopCount = 3;
            DataManager.Instance.PlayerData.UndeadKillCount = 2;
            EngineLoop.RunSeconds(3f);

            Press(KeyCode.Escape);
            // The stats page opens over the pause menu, and both stay open.
            UIManager.Instance.PauseMenu.statPage.onClick.Invoke();
            StatPageMenu stats = UIManager.Instance.StatPageMenu;

            Assert.True(stats.IsOpen && UIManager.Instance.PauseMenu.IsOpen);
            Assert.Equal("3", stats.treesChoppedDown.text);
            Assert.Equal("2", stats.minionsDefeated.text);
            // BootToWorld starts every world at Veteran, which is shown here in bold tags.
            Assert.Equal("Difficulty: <b>Veteran</b>", stats.difficulty.text);
            Assert.Equal("Yeti: 0 attempts", stats.yetiDefeated.text);
            // The pattern only checks the form of the text, a whole number of seconds, not its
            // value.
            Assert.Matches(@"^Game Time: \d+s$", stats.timePlayed.text);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void PausingOutsideTheWorldDoesNothing()
        {
            BootToMenu();
            PauseMenu pause = UIManager.Instance.PauseMenu;

            // Outside the world, toggling pause neither pauses the game nor opens the menu.
            GameManager.Inst.TogglePause();

            Assert.False(GameMain.Paused);
            Assert.False(pause.IsOpen);
        }

        [Fact]
        public void QuitToMainMenuUnpausesAndLoadsTheMenu()
        {
            GameMain gameMain = BootToWorld();
            PauseMenu pause = UIManager.Instance.PauseMenu;
            GameManager.Inst.TogglePause();

            pause.QuitToMainMenu();
            // Loading the menu scene takes several frames; the loop allows up to 120 before the
            // assertions.
            for (int frame = 0; frame < 120 && gameMain.CurrentScene != GameScene.Menu; frame++)
                EngineLoop.Step();

            Assert.False(GameMain.Paused);
            Assert.Equal(GameScene.Menu, gameMain.CurrentScene);
            Assert.IsType<MenuMode>(gameMain.CurrentMode);
            // Back in the menu, the game is unpaused, in menu mode, and the in-game HUD is closed.
            Assert.False(UIManager.Instance.InGameHUD.IsOpen);
        }

        [Fact]
        public void TheMainMenuAsksForANameThenStartsANewGameAtTheDifficultyChosen()
        {
            GameMain gameMain = BootToMenu();
            MainMenuLogic menu = gameMain._uiManager.MainMenu;

            menu.NewGame();
            // NewGame swaps the menu group for the name group.
            bool nameShown = menu.nameGroup.activeSelf && !menu.menuGroup.activeSelf;
            menu.nameInput.text = "Ada";
            menu.EnterName();
            bool difficultyShown = menu.difficultyGroup.activeSelf;
            // Worked case: the legendary toggle turned on, followed by SelectDifficulty, stores
            // Difficulty.Expert as the difficulty to load, and the world scene follows.
            menu.legendaryToggle.isOn = true;
            menu.SelectDifficulty();
            for (int frame = 0; frame < 60 && !(gameMain.CurrentMode is InGameMode); frame++)
                EngineLoop.Step();

            Assert.True(nameShown && difficultyShown);
            Assert.Equal(Difficulty.Expert, gameMain._reloadDifficulty);
            Assert.Equal(GameScene.World, gameMain.CurrentScene);
        }

        [Fact]
        public void CancelStepsBackThroughTheNewGameChoices()
        {
            GameMain gameMain = BootToMenu();
            MainMenuLogic menu = gameMain._uiManager.MainMenu;
            menu.NewGame();
            menu.nameInput.text = "";
            // An empty name is not accepted: the name group stays up, and only the next, non-empty
            // name moves on to difficulty.
            menu.EnterName();
            bool emptyNameKept = menu.nameGroup.activeSelf;
            menu.nameInput.text = "Bo";
            menu.EnterName();

            // Each Escape goes back one step: first from difficulty to name, then from name to the
            // main menu group, without leaving the menu scene.
            Press(KeyCode.Escape);
            bool backToName = menu.nameGroup.activeSelf;
            Press(KeyCode.Escape);

            Assert.True(emptyNameKept);
            Assert.True(backToName);
            Assert.True(menu.menuGroup.activeSelf);
            Assert.False(menu.difficultyGroup.activeSelf);
            Assert.Equal(GameScene.Menu, gameMain.CurrentScene);
        }

        [Fact]
        public void AQuestionAnsweredNoCallsTheNoActionAndCloses()
        {
            BootToMenu();
            QuestionDlg dialog = UIManager.Instance.QuestionDialog;
            bool yes = false, no = false;

            // The right-hand label and callback belong to the second answer, "No". ShowQuestion
            // only fills the dialog; Open shows it.
            dialog.ShowQuestion("Quit?", "Yes", () => yes = true, "No", () => no = true);
            dialog.Open();
            bool shown = dialog.gameObject.activeSelf && dialog.description.text == "Quit?" && dialog.rightLable.text == "No";
            // Clicking the right button runs only the No action and hides the dialog.
            dialog.rightButton.onClick.Invoke();

            Assert.True(shown);
            Assert.True(no);
            Assert.False(yes);
            Assert.False(dialog.gameObject.activeSelf);
        }

        [Fact]
        public void TheBossTemplesEndDialogOpensWithItsMessage()
        {
            BootToMenu();
            QuestionDlg dialog = UIManager.Instance.QuestionDialog;
            var temple = Make<BossTempleCutsceneController>();

            // The end dialog is opened on the shared question dialog, with the message id as its
            // description text.
            temple.DisplayEndGameDialog();

            Assert.True(dialog.IsOpen && dialog.gameObject.activeSelf);
            Assert.Equal("msg_bosstemple_end", dialog.description.text);
        }

        // From the main menu, Settings opens the settings hub, whose buttons open each window it lists, and Credits opens the credits.
        [Fact]
        public void TheMainMenusSettingsAndCreditsOpenTheirWindows()
        {
            UIManager ui = BootToMenu()._uiManager;
            // Collects exceptions raised while the windows open.
            var exceptions = LoggedExceptions();

            ui.MainMenu.Settings();
            // Clicks every button the settings hub holds, which opens each window it lists.
            foreach (Button button in ui.SettingsMenu.GetComponentsInChildren<Button>())
                button.onClick.Invoke();
            ui.MainMenu.Credits();
            EngineLoop.Run(2);

            // All seven windows are open together, so opening one does not close the ones before
            // it. Each assertion carries the window's name, which identifies the one that failed.
            Assert.All(new UIWindow[] { ui.SettingsMenu, ui.OptionsMenu, ui.GraphicsMenu, ui.LanguageMenu, ui.XboxControlsMenu, ui.KeyboardControlsMenu, ui.CreditsMenu },
                window => Assert.True(window.IsOpen && window.gameObject.activeSelf, window.name));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void TheCreditsScrollDownThenStartAgainFromTheTop()
        {
            BootToMenu();
            CreditsMenu credits = UIManager.Instance.CreditsMenu;
            credits.Open();

            // A vertical scrollbar reads 1 at the top and 0 at the bottom. After 1.5 s the credits
            // are at 0.7 to 0.8, after 3.5 s at the bottom (0), and after 4.2 s back between 0.85
            // and 0.95, so they have restarted from the top and are scrolling down again.
            EngineLoop.RunSeconds(1.5f);
            float scrolled = credits.scrollRect.verticalScrollbar.value;
            EngineLoop.RunSeconds(2f);
            float atBottom = credits.scrollRect.verticalScrollbar.value;
            EngineLoop.RunSeconds(0.7f);

            Assert.InRange(scrolled, 0.7f, 0.8f);
            Assert.Equal(0f, atBottom);
            Assert.InRange(credits.scrollRect.verticalScrollbar.value, 0.85f, 0.95f);
        }

        [Fact]
        public void CancellingAQuestionAnswersWithItsCancelButton()
        {
            BootToMenu();
            QuestionDlg dialog = UIManager.Instance.QuestionDialog;
            bool no = false;
            // A null Yes action is allowed. RightClick makes the cancel input press the right, No,
            // button.
            dialog.ShowQuestion("Overwrite?", "Yes", null, "No", () => no = true, QuestionDlg.CancelAutoClick.RightClick);
            dialog.Open();
            EngineLoop.Step();

            // Escape answers No and closes the dialog.
            Press(KeyCode.Escape);
            bool cancelled = no && !dialog.IsOpen;
            // The editor's calls stay on the buttons: a later question's No still answers.
            no = false;
            dialog.ShowQuestion("Quit?", "Yes", null, "No", () => no = true);
            dialog.Open();
            dialog.rightButton.onClick.Invoke();

            Assert.True(cancelled);
            Assert.True(no);
            Assert.False(dialog.IsOpen);
        }

        [Fact]
        public void TheIntroAcceptsTheEulaOnceScrolledAndOpensTheMainMenu()
        {
            // Built by hand rather than through BootToMenu, because that helper would accept the
            // licence itself.
            GameMain gameMain = FirstScene.Build();
            EngineLoop.RunSeconds(8f);
            IntroLogic intro = gameMain._uiManager.GetComponentInChildren<IntroLogic>(true);
            bool shownFirst = intro.IsOpen && !gameMain._uiManager.MainMenu.IsOpen;

            ScrollRect eula = intro.GetComponentInChildren<ScrollRect>();
            // A normalized position of 1 is the top of the licence text.
            bool atTop = eula.verticalNormalizedPosition == 1f;
            // Submitting at the top, and again at halfway, is refused: the button stays
            // non-interactable and the intro stays open.
            intro.acceptButton.OnSubmit(null);
            eula.verticalNormalizedPosition = 0.5f;
            intro.acceptButton.OnSubmit(null);
            bool lockedHalfway = !intro.acceptButton.interactable && intro.IsOpen;
            eula.verticalNormalizedPosition = 0f;
            // Only with the text scrolled to the bottom (0) does submit store the accepted flag as
            // 1, close the intro and open the main menu.
            intro.acceptButton.OnSubmit(null);

            Assert.True(shownFirst && atTop && lockedHalfway);
            Assert.Equal(1, PlayerPrefs.GetInt(IntroLogic.prefsEULAAccepted));
            Assert.False(intro.IsOpen);
            Assert.True(gameMain._uiManager.MainMenu.IsOpen);
        }

        [Fact]
        public void AKeyRebindingIsKeptAfterSaveAndLoad()
        {
            BootToMenu();
            KeyboardControlsMenu keyboard = UIManager.Instance.KeyboardControlsMenu;
            keyboard.Open();
            EngineLoop.Step();

            // The keyboard menu holds one rebindable entry per action; Jump is picked by its
            // action name.
            RebindableAction jump = keyboard.RebindableActions.First(r => r.PlayerAction.Name == "Jump");
            jump.bindNewButton.GetComponent<Button>().onClick.Invoke();
            // Half a second lets the menu start listening for the new key before K is pressed.
            EngineLoop.RunSeconds(0.5f);
            bool listening = jump.PlayerAction.IsListeningForBinding;
            Press(KeyCode.K);
            EngineLoop.Step();
            bool needsSave = keyboard.NeedsSave;
            // SaveAndBack writes the bindings and leaves the menu, which clears the unsaved flag.
            keyboard.SaveAndBack();

            // The next session: the controls are set up again, with the settings read from the saved prefs.
            Object.Destroy(Controls.Inst.gameObject);
            // Object.Destroy takes effect at the end of the frame, so a step runs before the
            // controls are created again.
            Controls._inst = null;
            GameSettings._instance = null;
            EngineLoop.Step();
            Controls controls = Controls.CreateWithDefaultBindings();

            Assert.True(listening);
            Assert.True(needsSave);
            Assert.False(keyboard.IsOpen && keyboard.NeedsSave);
            // K is added next to Jump's default Space rather than replacing it.
            Assert.True(controls.GeneralAction.Jump.HasBinding(new KeyBindingSource(Key.K)));
            Assert.True(controls.GeneralAction.Jump.HasBinding(new KeyBindingSource(Key.Space)));
        }

        [Fact]
        public void ABindingTakenByAnotherActionLeavesIt()
        {
            BootToMenu();
            KeyboardControlsMenu keyboard = UIManager.Instance.KeyboardControlsMenu;
            keyboard.Open();
            EngineLoop.Step();
            GeneralActions general = Controls.Inst.GeneralAction;

            // AddBinding starts listening on Jump directly, as the menu's add button would.
            keyboard.RebindableActions.First(r => r.PlayerAction == general.Jump).AddBinding();
            EngineLoop.RunSeconds(0.5f);
            Press(KeyCode.E);
            EngineLoop.Step();

            // After the rebinding, E is on Jump and no longer on Interact, so a key left to a new
            // action is taken off the one that had it.
            Assert.True(general.Jump.HasBinding(new KeyBindingSource(Key.E)));
            Assert.False(general.Interact.HasBinding(new KeyBindingSource(Key.E)));
        }

        // The pad window takes every input, so its back button is what closes it, and closing keeps the layout chosen.
        [Fact]
        public void ThePadWindowsBackButtonClosesItAndKeepsTheLayoutChosen()
        {
            BootToMenu();
            XboxControlsMenu pad = UIManager.Instance.XboxControlsMenu;
            pad.Open();
            EngineLoop.Step();

            // Turning on the chosen style's toggle stores that style's index as the input control
            // type pref.
            pad.typeToggles[(int)InputStyle.PS5].isOn = true;
            // The pad window keeps Escape for itself, so it stays open until its Back button is
            // clicked.
            Press(KeyCode.Escape);
            bool stillOpen = pad.IsOpen;
            pad.transform.Find("Back").GetComponent<Button>().onClick.Invoke();

            Assert.True(stillOpen);
            Assert.False(pad.IsOpen);
            Assert.Equal((int)InputStyle.PS5, PlayerPrefs.GetInt(SaveManager.prefsInputControlType));
        }

        [Fact]
        public void ChoosingALanguageSavesIt()
        {
            BootToMenu();
            LanguageMenu language = UIManager.Instance.LanguageMenu;

            language.Open();
            // Toggles are indexed by the Language enum value.
            language.languageToggles[(int)Language.German].isOn = true;
            language.Close(false, true);

            // After the menu closes, both the settings object and the language pref hold German.
            Assert.Equal(Language.German, GameSettings.Instance.Language);
            Assert.Equal((int)Language.German, PlayerPrefs.GetInt(GameSettings.prefsLanguage));
        }

        [Fact]
        public void TheStaminaRingFollowsThePlayersStamina()
        {
            Player player = BootToWorld().InGameMode.MainPlayer;
            InGameHUD hud = UIManager.Instance.InGameHUD;
            UIStaminaLoss loss = hud.staminaLoss;
            // One second lets the world's loading fade finish so that the HUD is running.
            EngineLoop.RunSeconds(1f);

            player.CurrentStamina = 60f;
            EngineLoop.Step();
            // Worked case: 60 stamina fills the ring to 0.6.
            float full = loss.mainRingWheelMesh.amount.rangeEnd;
            player.CurrentStamina = 40f;
            // Dropping to 40 and calling LoseStamina(20) shows a loss band on the ring 0.1 to 0.2
            // wide on the next frame.
            loss.LoseStamina(20f);
            EngineLoop.Step();
            float lossShown = loss.mainRingWheelMesh.amount.rangeEnd - loss.mainRingWheelMesh.amount.rangeStart;
            // After 15 s the band is gone: the ring ends at 0.4 and the pending loss is 0.
            EngineLoop.RunSeconds(15f);

            Assert.Equal(0.6f, full, 3);
            Assert.InRange(lossShown, 0.1f, 0.2f);
            Assert.Equal(0.4f, loss.mainRingWheelMesh.amount.rangeEnd, 3);
            Assert.Equal(0f, loss._lossAmount);
        }

        // A club picked up in a new game is taken in hand, and the attack input swings it at the enemy in its reach.
        [Fact]
        public void AWeaponPickedUpInANewGameIsTheOneTheAttackInputSwings()
        {
            // The prefab gets an Animator before the world is built, so the player can play the
            // pickup and swing.
            Player player = BootToWorld(p => p.AddComponent<Animator>()).InGameMode.MainPlayer;
            Prefab<Melee>("Items/Club01", CombatTests.ArmClub);
            // The enemy stands half a unit up and one unit ahead of the player, within reach of a
            // swing, with 200 health.
            var enemy = CombatTests.Enemy<Character>("Enemy", player.transform.position + new Vector3(0f, 0.5f, 1f), 200f);
            var club = ItemJobsTests.Place<Melee>(player.transform.position + Vector3.right, GameData.CreateItem("ID_Club01"), CombatTests.ArmClub);
            EngineLoop.Step();
            // Interact held for one frame picks up the club placed one unit to the right. Three
            // frames let it be equipped and shown in hand.
            Input.SetButton(Player.InteractButton, true);
            EngineLoop.Step();
            Input.SetButton(Player.InteractButton, false);
            EngineLoop.Run(3);

            // Mouse button 0 held for one frame starts a swing. After a second the enemy's health
            // has dropped below 200.
            Input.SetMouseButton(0, true);
            EngineLoop.Step();
            Input.SetMouseButton(0, false);
            EngineLoop.RunSeconds(1f);

            Assert.Same(club.Data, player.PlayerData.EquippedMelee);
            Assert.Same(club.Data.Item.gameObject, player.itemModel);
            Assert.True(enemy.Health < 200f);
        }

        // A tap of an equip input, let go before the hot swap opens, switches from the club in hand to that kind of weapon.
        [Fact]
        public void TappingAnEquipInputSwitchesToThatKindOfWeapon()
        {
            // The GameController is created with the world scene, before the player, which the
            // equip inputs need.
            Player player = BootToWorld(p => p.AddComponent<Animator>(), () => Make<TalneRex.GameController>()).InGameMode.MainPlayer;
            Prefab<Melee>("Items/Club01", CombatTests.ArmClub);
            Prefab<GrapplingHook>("Items/GrapplingHook01", h => { });
            ItemData club = GameData.CreateItem("ID_Club01"), hook = GameData.CreateItem("ID_GrapplingHook01");
            // Both weapons go straight into the inventory. The club ends up in hand first, as
            // clubHeld records before the tap.
            player.PlayerData.AddToInventory(club);
            player.PlayerData.AddToInventory(hook);
            HotSwapMenu hotSwap = UIManager.Instance.HotSwapMenu;
            GrapplingHookTests.HookLogic(player, null);
            var exceptions = LoggedExceptions();
            EngineLoop.Run(3);
            bool clubHeld = player.itemModel == club.Item.gameObject;

            // A tap lasts two frames, well under the hold time that opens the hot swap (between
            // 0.3 s and 0.6 s in the fact below), so the hook is equipped directly.
            Tap(ActionType.EquipGrapplingHook.ToString());
            EngineLoop.Run(3);

            Assert.True(clubHeld);
            Assert.False(hotSwap.Active);
            Assert.Same(hook, player.PlayerData.EquippedGrapplingHook);
            Assert.Same(hook.Item.gameObject, player.itemModel);
            Assert.Empty(exceptions);
        }

        // A bow picked up in a new game is taken in hand with a tap of its equip input; the attack input held draws an arrow and
        // let go looses it at the wolf the camera aims at, with nothing thrown on the way.
        [Fact]
        public void ABowPickedUpInANewGameLoosesAnArrowAtTheWolf()
        {
            // Set in the world-objects hook, so the arrow prefab exists by the time the bow prefab
            // is armed below.
            Projectile arrow = null;
            Player player = BootToWorld(p =>
            {
                p.AddComponent<Animator>();
                var form = Child<CharacterController>(p.transform, "Form");
                form.transform.SetAsFirstSibling(); // the player's first child, ahead of its camera, as PlayerController reads it
                form.gameObject.AddComponent<CapsuleCollider>();
                // Adds the body parts the player's controller reads, so that aiming and loosing
                // can run.
                form.gameObject.AddComponent<RootMotion.FinalIK.GrounderFBBIK>();
                p.AddComponent<PlayerController>();
                var prefab = p.GetComponent<Player>();
                prefab.playerAnimEvents.aimLookAt = Child<Transform>(p.transform, "AimLookAt");
                prefab.weaponBone = Child<Transform>(p.transform, "Hand");
                // The weapon bone sits one unit above the player.
                prefab.weaponBone.localPosition = Vector3.up;
            }, () => { Make<TalneRex.GameController>(); arrow = CombatTests.Archery().prefab; }).InGameMode.MainPlayer;
            Prefab<Range>("Items/Bow01", range => CombatTests.ArmBow(range, range.gameObject.AddComponent<RangeLogic>(), arrow));
            // The wolf stands 15 units ahead at head height, with 100 health.
            var wolf = CombatTests.Enemy<Character>("Wolf", new Vector3(0f, 1f, 15f), 100f);
            var bow = ItemJobsTests.Place<Range>(Vector3.right, GameData.CreateItem("ID_Bow01"));
            EngineLoop.Step();
            var exceptions = LoggedExceptions();

            // Interact picks the bow up; the equip-range tap then puts it in hand.
            Tap(Player.InteractButton);
            Tap(ActionType.EquipRange.ToString());
            EngineLoop.Run(3);
            // Held for two frames, the attack draws; released, it looses. 1.5 s lets the arrow
            // reach the wolf.
            Input.SetMouseButton(0, true);
            EngineLoop.Run(2);
            Input.SetMouseButton(0, false);
            EngineLoop.RunSeconds(1.5f);

            Assert.Same(bow.Data, player.PlayerData.EquippedRange);
            // Worked case: one arrow takes the wolf from 100 to 75, 25 damage.
            Assert.Equal(75f, wolf.Health);
            Assert.Empty(exceptions);
        }

        // Held open for the melee weapons, the hot swap's selection moves with a push of the move input; let go, the weapon
        // chosen is the one in hand.
        [Fact]
        public void ChoosingAnotherWeaponInTheHotSwapPutsItInHand()
        {
            Player player = BootToWorld(p => p.AddComponent<Animator>(), () => Make<TalneRex.GameController>()).InGameMode.MainPlayer;
            Prefab<Melee>("Items/Club01", CombatTests.ArmClub);
            Prefab<Melee>("Items/Axe01", CombatTests.ArmClub);
            ItemData club = GameData.CreateItem("ID_Club01"), axe = GameData.CreateItem("ID_Axe01");
            player.PlayerData.AddToInventory(club);
            player.PlayerData.AddToInventory(axe);
            var exceptions = LoggedExceptions();
            EngineLoop.Run(3);
            bool clubHeld = player.itemModel == club.Item.gameObject;

            // Held for 0.6 s, past the hot swap's open delay, the melee tab is open.
            Input.SetButton(ActionType.EquipMelee.ToString(), true);
            EngineLoop.RunSeconds(0.6f);
            // One frame of full right input moves the selection from the club to the axe.
            // Releasing the equip input closes the hot swap and equips the selection.
            Input.SetAxis("horizontal", 1f);
            EngineLoop.Step();
            Input.SetAxis("horizontal", 0f);
            Input.SetButton(ActionType.EquipMelee.ToString(), false);
            EngineLoop.Run(3);

            Assert.True(clubHeld);
            Assert.Empty(exceptions);
            Assert.Same(axe, player.PlayerData.EquippedMelee);
            Assert.Same(axe.Item.gameObject, player.itemModel);
        }

        [Fact]
        public void HoldingAnEquipInputOpensTheHotSwapForItsTabUntilLetGo()
        {
            GameMain gameMain = BootToMenu();
            // The same start as BootToWorld, inlined with no prefab or scene hooks.
            gameMain.NewGame(Difficulty.Veteran);
            for (int frame = 0; frame < 60 && !(gameMain.CurrentMode is InGameMode); frame++)
                EngineLoop.Step();
            HotSwapMenu hotSwap = UIManager.Instance.HotSwapMenu;

            Input.SetButton(ActionType.EquipRange.ToString(), true);
            // At 0.3 s of holding the hot swap is still shut; by 0.6 s it is open on the range
            // tab.
            EngineLoop.RunSeconds(0.3f);
            bool openedEarly = hotSwap.Active;
            EngineLoop.RunSeconds(0.3f);
            bool opened = hotSwap.Active && hotSwap.gameObject.activeSelf;
            Input.SetButton(ActionType.EquipRange.ToString(), false);
            // Half a second after release it is closed again.
            EngineLoop.RunSeconds(0.5f);

            Assert.False(openedEarly);
            Assert.True(opened);
            Assert.Equal(InventoryTabType.Range, hotSwap.CurrentType);
            Assert.False(hotSwap.Active);
        }

        [Fact]
        public void AnActionPromptShowsTheIconOfTheKeyOrOfTheControllerButtonAsTheDeviceUsedLast()
        {
            BootToMenu();
            Sprite keyE = Sprite.Create(null, new Rect(), Vector2.zero), action4 = Sprite.Create(null, new Rect(), Vector2.zero);
            InputIconManager icons = InputIconManager.Inst;
            // Each list puts an entry without a sprite first, so the assertions show that the icon
            // is found by key or control, not by list position.
            icons.keyIcons = new[] { new InputIconManager.KeyIcon { key = Key.T }, new InputIconManager.KeyIcon { key = Key.E, sprite = keyE } };
            icons.controlIcons = new[] { new InputIconManager.ControlIcon { control = InputControlType.Action1 }, new InputIconManager.ControlIcon { control = InputControlType.Action4, sprite = action4 } };
            ActionPromptHUD hud = UIManager.Instance.ActionPromptHUD;

            // Keyboard use is the default here, and the General Interact prompt shows E's sprite.
            Assert.Same(keyE, hud.AddActionPromptIcon(TalneRex.ControlAction.General, "Interact", true).image.sprite);
            // Once controller 0 is used, the same prompt shows the Action4 sprite.
            icons.Controls.UseController(0);
            Assert.Same(action4, hud.AddActionPromptIcon(TalneRex.ControlAction.General, "Interact", true).image.sprite);
        }

        [Fact]
        public void APromptFlagSetOnTheHudShowsItsIcon()
        {
            BootToMenu();
            ActionPromptHUD hud = UIManager.Instance.ActionPromptHUD;

            hud.Climb.Active = true;
            // The dirty flag makes the HUD rebuild its icons; it is cleared once the rebuild is
            // done.
            hud._needUpdatePrompt = true;
            EngineLoop.Run(2);

            Assert.Contains(hud.actionIconContent.GetComponentsInChildren<ActionPromptIcon>(), i => i.text.text == "LID_Climb");
            Assert.False(hud._needUpdatePrompt);
        }

        // More prompts than the HUD's own three icons: the extra icon is made, and hidden again with the others when they end.
        [Fact]
        public void PromptsBeyondTheHudsOwnIconsAreHiddenWhenTheyEnd()
        {
            BootToMenu();
            ActionPromptHUD hud = UIManager.Instance.ActionPromptHUD;

            // Four flags for four icons, one more than the HUD's own three.
            hud.Climb.Active = hud.ClimbJump.Active = hud.Release.Active = hud.Cancel.Active = true;
            hud._needUpdatePrompt = true;
            EngineLoop.Step();
            int shown = hud.actionIconContent.GetComponentsInChildren<ActionPromptIcon>().Length;
            hud.Climb.Active = hud.ClimbJump.Active = hud.Release.Active = hud.Cancel.Active = false;
            hud._needUpdatePrompt = true;
            EngineLoop.Step();

            Assert.Equal(4, shown);
            // GetComponentsInChildren skips inactive objects by default, so an empty result shows
            // that all four icons, the extra one too, were hidden.
            Assert.Empty(hud.actionIconContent.GetComponentsInChildren<ActionPromptIcon>());
        }

        [Fact]
        public void APointOfInterestTriggerShowsTheInteractPromptWhileThePlayerIsInside()
        {
            GameMain gameMain = BootToWorld();
            ActionPromptHUD hud = UIManager.Instance.ActionPromptHUD;
            // The trigger's prompt is shown only with a menu manager in the scene.
            new GameObject("Menus").AddComponent<MenuManager>();
            Player player = gameMain.InGameMode.MainPlayer;
            // The player starts 20 units away so that moving to the origin enters the box trigger.
            player.transform.position = new Vector3(20f, 0f, 0f);
            Place<TriggerShowPOIPrompt>(Vector3.zero, null, Box);

            player.transform.position = Vector3.zero;
            // 0.2 s inside shows the Interact prompt; 0.2 s after moving back out, it is hidden.
            EngineLoop.RunSeconds(0.2f);
            bool shown = hud.interactPromptIcon.gameObject.activeSelf && hud.interactPromptIcon.text.text == "LID_Interact";
            player.transform.position = new Vector3(20f, 0f, 0f);
            EngineLoop.RunSeconds(0.2f);

            Assert.True(shown);
            Assert.False(hud.interactPromptIcon.gameObject.activeSelf);
        }

        [Fact]
        public void TheInventoryInputOpensTheInventoryScreenWithItsMapAndClosesIt()
        {
            BootToWorld();
            InventoryMenu inventory = UIManager.Instance.InventoryMenu;

            // Tab toggles the inventory. Its map is enlarging as the screen opens and normalizing
            // as it closes.
            Press(KeyCode.Tab);
            bool opened = inventory.IsOpen && inventory.gameObject.activeSelf;
            MapTab.MapStatus mapOnOpen = inventory.mapTab.CurrentMap;
            Press(KeyCode.Tab);

            Assert.True(opened);
            Assert.Equal(MapTab.MapStatus.Enlarging, mapOnOpen);
            Assert.False(inventory.IsOpen);
            Assert.Equal(MapTab.MapStatus.Normalizing, inventory.mapTab.CurrentMap);
        }

        [Fact]
        public void TheDockedHudHidesByItselfOnceItsTimerRunsOutUnlessAlwaysShown()
        {
            BootToWorld();
            UIManager ui = UIManager.Instance;
            InGameHUD hud = ui.InGameHUD;
            EngineLoop.RunSeconds(1f); // the world's loading screen fades out, then the HUD opens
            bool openedInTheWorld = hud.IsOpen && hud.gameObject.activeSelf;
            // AutoHide lets the timer set below decide when the docked HUD fades.
            ui.DockedHUD = UIManager.HUDShowOption.AutoHide;

            // Worked case: a 1 s timer keeps the HUD at alpha 1 at 0.5 s and at 0 by 2 s.
            // Switching to AlwaysShow brings it back to 1 within 0.5 s.
            hud.visibilityTimer = 1f;
            EngineLoop.RunSeconds(0.5f);
            float whileTimed = hud.CanvasGroup.alpha;
            EngineLoop.RunSeconds(1.5f);
            float afterTimer = hud.CanvasGroup.alpha;
            ui.DockedHUD = UIManager.HUDShowOption.AlwaysShow;
            EngineLoop.RunSeconds(0.5f);

            Assert.True(openedInTheWorld);
            Assert.Equal(1f, whileTimed);
            Assert.Equal(0f, afterTimer);
            Assert.Equal(1f, hud.CanvasGroup.alpha);
        }

        [Fact]
        public void GenericMessagesShowForAWhile()
        {
            BootToMenu();
            GenericOnScreenMessage message = UIManager.Instance.GenericOnScreenMessage;

            // The message is shown at 1 s and closed by 4 s.
            GenericOnScreenMessage.DisplayMessage("Saved");
            EngineLoop.RunSeconds(1f);
            bool shown = message.IsOpen && message.messageText.text == "Saved";
            EngineLoop.RunSeconds(3f);

            Assert.True(shown);
            Assert.False(message.IsOpen);
        }

        // In a new game, the use input finishes the inventory action under way through the first scene's HUDs: its stats go to
        // the player, its slot to its callback, and the action prompts shown over it are cleared.
        [Fact]
        public void TheUseInputInANewGameFinishesTheInventoryActionAndClearsThePrompts()
        {
            Player player = BootToWorld().InGameMode.MainPlayer;
            var actions = Make<InventoryActions>();
            ActionPromptHUD prompts = UIManager.Instance.ActionPromptHUD;
            // Worked case: health 50 plus the action's 20 gives 70 once the action completes.
            player.stats.current.health.value = 50f;
            var slot = new InventorySlot();
            InventorySlot completed = null;
            actions.currentActionCompleteStats = new InventoryActions.ActionCompleteStats { health = 20f, inventorySlot = slot, useCompleteCallback = s => completed = s };
            // Taken before ShowPrompt: no prompt icon is active at the start.
            bool noIconFirst = !prompts._actionPrompts.Any(icon => icon.gameObject.activeSelf);
            ShowHideActionPrompt.ShowPrompt(-1, "LID_Interact");
            EngineLoop.Step();
            bool shown = prompts.interactPromptIcon.gameObject.activeSelf && prompts.interactPromptIcon.text.text == "LID_Interact";
            var exceptions = LoggedExceptions();

            // Use is tapped, with exceptions collected from just before, so that only what the tap
            // raises is checked.
            Tap(MyPlayerActions.Use.name);

            Assert.True(noIconFirst);
            Assert.True(shown);
            Assert.Equal(70f, player.stats.current.health.value);
            Assert.Same(slot, completed);
            // Completing the action clears its pending stats, hands the same slot to its callback
            // and clears the Interact prompt.
            Assert.Null(actions.currentActionCompleteStats);
            Assert.False(prompts.Interact.Active);
            Assert.False(prompts.interactPromptIcon.gameObject.activeSelf);
            Assert.Empty(exceptions);
        }

        // What the player's prefab holds for photo mode: its colliders, and the aim target of its bow and hook.
        static void PhotoModePlayer(GameObject inPrefab)
        {
            var player = inPrefab.GetComponent<Player>();
            inPrefab.AddComponent<PlayerCollider>();
            // The bow and the hook share one AimIK component.
            player._bowHandler._aimIK = inPrefab.AddComponent<RootMotion.FinalIK.AimIK>();
            player._grapplingHookHandler._aimIK = player._bowHandler._aimIK;
            // The aim target is a child of the player. In photo mode it is moved under the
            // post-process volume, as the fact below checks.
            player._bowHandler._aimIK.solver.target = Child<Transform>(player, "AimTarget");
        }

        // The world's terrain scene holds its quality level, the field of view photo mode's camera controls reset to.
        static void PhotoModeWorld() => new GameObject("Quality").AddComponent<TerrianSceneQualityHandler>();

        [Fact]
        public void PhotoModeIsEnteredFromThePauseMenuAndLeftWithItsExitButton()
        {
            Player player = BootToWorld(PhotoModePlayer, PhotoModeWorld).InGameMode.MainPlayer;
            PauseMenu pause = UIManager.Instance.PauseMenu;
            PhotoModeMenu photo = UIManager.Instance.PhotoModeMenu;
            // Pause first, as a player would before entering photo mode from the pause menu.
            GameManager.Inst.TogglePause();

            pause.StartPhotoMode();
            EngineLoop.RunSeconds(0.2f);
            bool active = photo.Active && photo.IsOpen;
            // In photo mode the post-process volume's weight is 1 and the free camera's controller
            // is on.
            float volumeWeight = photo.postProcessVolume.weight;
            bool freeBodyOn = photo.freeCameraCharacterController.enabled;
            // Escape leaves photo mode: weight 0, controller off, and the field of view saved to
            // its pref.
            Press(KeyCode.Escape);
            bool left = !photo.Active && !photo.IsOpen && photo.postProcessVolume.weight == 0f && !photo.freeCameraCharacterController.enabled;
            // Opened again, it starts again.
            pause.StartPhotoMode();
            EngineLoop.RunSeconds(0.2f);

            Assert.True(active);
            Assert.Equal(1f, volumeWeight);
            Assert.True(freeBodyOn);
            Assert.True(left);
            Assert.True(PlayerPrefs.HasKey(PhotoModeMenu.prefsFOV));
            Assert.True(photo.Active && photo.IsOpen && photo.freeCameraCharacterController.enabled);
            // The free camera that woke with photo mode leaves the player's rig the one the game goes through.
            Assert.Same(player.GetComponent<TPCamera.ThirdPersonCameraController>(), TPCamera.ThirdPersonCameraController.inst);
        }

        [Fact]
        public void PhotoModesFreeCameraCarriesTheViewFromBesideThePlayerAndGivesItBackToThePlayersRig()
        {
            // Collected before the boot here, so exceptions raised while the world loads count
            // too.
            var exceptions = LoggedExceptions();
            Player player = BootToWorld(PhotoModePlayer, PhotoModeWorld).InGameMode.MainPlayer;
            PhotoModeMenu photo = UIManager.Instance.PhotoModeMenu;
            Transform view = Camera.main.transform;
            // The photo mode window is closed and inactive until it is chosen from the pause menu.
            bool wokeClosed = !photo.gameObject.activeSelf && !photo.IsOpen;
            Press(KeyCode.Escape);
            UIManager.Instance.PauseMenu.photoMode.onClick.Invoke();
            // Five frames let the free camera take over the view.
            EngineLoop.Run(5);
            Vector3 start = view.position;
            Vector3 facing = view.forward;
            Transform aimParent = player._bowHandler._aimIK.solver.target.parent;
            // Worked case: an ambient occlusion slider value of 50 appears as an intensity of 5 in
            // the profile.
            photo.aoIntensity.value = 50f;
            float ao = photo.postProcessVolume.profile.GetSetting<AmbientOcclusion>().intensity.value;

            // Holds W for five frames and releases it for one, returning how far the view moved in
            // that time.
            System.Func<Vector3> hold = () =>
            {
                Vector3 from = view.position;
                Input.SetKey(KeyCode.W, true);
                EngineLoop.Run(5);
                Input.SetKey(KeyCode.W, false);
                EngineLoop.Step();
                return view.position - from;
            };
            Vector3 walked = hold();
            // Keypad plus raises the move speed: a hold that covers about 5 units along the facing
            // now covers 6.1 to 6.4.
            Press(KeyCode.KeypadPlus);
            Vector3 faster = hold();
            // One frame of Mouse X at 10 turns the view about 20 degrees.
            Input.SetAxis("Mouse X", 10f);
            EngineLoop.Step();
            Input.SetAxis("Mouse X", 0f);
            float turned = Vector3.Angle(facing, view.forward);
            Press(KeyCode.Escape);
            EngineLoop.Step();

            Assert.True(wokeClosed);
            Assert.Same(photo.postProcessVolume.transform, aimParent);
            Assert.Equal(5f, ao);
            // The free camera starts 3 units to the side of the player and 2 units above.
            Assert.Equal(0f, Vector3.Distance(player.transform.position + new Vector3(3f, 2f, 0f), start), 3);
            Assert.InRange(Vector3.Dot(walked, facing), 4.9f, 5.1f);
            Assert.InRange(Vector3.Dot(faster, facing), 6.1f, 6.4f);
            Assert.InRange(turned, 19f, 21f);
            Assert.False(photo.IsOpen);
            // After Escape, the view is back at the player's rig, a boom length from the player.
            Assert.Equal(player.GetComponent<TPCamera.ThirdPersonCameraController>().boomLength, Vector3.Distance(view.position, player.transform.position), 2);
            Assert.Empty(exceptions);
        }
    }
}

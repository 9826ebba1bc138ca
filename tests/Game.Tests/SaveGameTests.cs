/*
 * Runs whole save and load flows on the engine loop and then checks the files on disk under
 * persistentDataPath. Top-level saves lie directly in that folder, while slot saves go in
 * SaveFiles/File_n/Save plus the save extension. A test either boots the first scene, accepts the
 * EULA and starts a game at Expert through StartInTheWorld, or sets up the data manager alone. It
 * then saves by a direct call, a menu click, a trigger, a shrine or the timer, and runs a few loop
 * frames or seconds before reading the files back or loading them into DataManager.
 */
using System.IO;
using System.Linq;
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J03: GameMain saves the game into a file under persistentDataPath with the data manager's names, or into a save slot's
    // folder; the save-file menu lists the slots with the play time and preview read from the file header, and a saved file loads
    // back into the player's data; an autosave trigger saves when the player walks into it, a save shrine when the player uses it.
    public class SaveGameTests : EngineTest
    {
        static string SaveDir => Application.persistentDataPath;

        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every test, and any save
        /// file a test finds was written by that test.
        /// </summary>
        public SaveGameTests()
        {
            // Only files with the save extension at the top level are deleted; the slot folder is
            // removed with everything in it.
            if (Directory.Exists(SaveDir))
                foreach (string f in Directory.GetFiles(SaveDir, "*" + DataManager.SaveFileExtension)) File.Delete(f);
            if (Directory.Exists(SaveDir + "/" + SaveLoadManager.SaveFolderName))
                Directory.Delete(SaveDir + "/" + SaveLoadManager.SaveFolderName, true);
        }

        // Boots the first scene to the menu, starts a new game at expert and waits for the world: the world's own objects, when
        // given, come in with the scene, before GameMain takes it and the data starts the new game.
        internal static GameMain StartInTheWorld(System.Action inWorldObjects = null)
        {
            GameMain gameMain = FirstScene.Build();
            // Eight seconds of loop time carry the boot past the splash to the main menu before
            // the EULA is accepted.
            EngineLoop.RunSeconds(8f);
            AcceptEula(gameMain);
            if (inWorldObjects != null)
                UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => inWorldObjects();
            gameMain.NewGame(Difficulty.Expert);
            // This waits at most 60 frames for InGameMode and returns either way, so a caller can
            // get a GameMain that has not reached the world yet.
            for (int frame = 0; frame < 60 && !(gameMain.CurrentMode is InGameMode); frame++)
                EngineLoop.Step();
            return gameMain;
        }

        [Fact]
        public void AFileChosenInTheLoadMenuComesBackInTheWorld()
        {
            GameMain gameMain = StartInTheWorld();
            gameMain.InGameMode.MainPlayer.transform.SetPositionAndRotation(new Vector3(12f, 0f, 5f), Quaternion.Euler(0f, 90f, 0f));
            // GodVision is set to 42 before saving slot 3 and changed to 7 afterwards, so reading
            // 42 later proves the value came from the file.
            DataManager.Instance.PlayerData.GodVision = 42f;
            Main.Instance.saveLoadManager.SaveGame(3);
            EngineLoop.Run(5);
            DataManager.Instance.PlayerData.GodVision = 7f;
            // The game goes back to the main menu, and the load starts from that menu's load list
            // rather than from the world.
            GameManager.Inst.ReturnToMainMenu();
            EngineLoop.RunSeconds(3f);

            gameMain._uiManager.MainMenu.LoadGame();
            SaveFileMenu menu = gameMain._uiManager.SaveFileMenu;
            // The slot button is found by its name, File_3, among inactive children too, and is
            // clicked through its onClick event.
            menu.filesScrollContent.GetComponentsInChildren<FileButton>(true).Single(b => b.ButtonName == "File_3").MainButton.onClick.Invoke();
            for (int frame = 0; frame < 120 && !(gameMain.CurrentMode is InGameMode); frame++)
                EngineLoop.Step();

            Assert.Equal(GameScene.World, gameMain.CurrentScene);
            Assert.False(menu.IsOpen);
            Assert.Equal(42f, DataManager.Instance.PlayerData.GodVision);
            Assert.Equal(Difficulty.Expert, DataManager.Instance.PlayerData.Difficulty);
            Assert.Equal(new Vector3(12f, 0f, 5f), gameMain.InGameMode.MainPlayer.transform.position);
            // The yaw is compared to 3 decimal places, since a rotation read back from the
            // transform can differ in the last digits.
            Assert.Equal(90f, gameMain.InGameMode.MainPlayer.transform.eulerAngles.y, 3);
        }

        [Fact]
        public void LoadGameOnAFreshInstallOpensWithOnlyTheNewFile()
        {
            GameMain gameMain = FirstScene.Build();
            EngineLoop.RunSeconds(8f);
            AcceptEula(gameMain);

            // The constructor emptied the save folders, so the list can only hold the New File
            // button.
            gameMain._uiManager.MainMenu.LoadGame();

            Assert.True(gameMain._uiManager.SaveFileMenu.IsOpen);
            Assert.True(Assert.Single(gameMain._uiManager.SaveFileMenu.filesScrollContent.GetComponentsInChildren<FileButton>(true)).IsNewFileButton);
        }

        [Fact]
        public void ThePauseMenusLoadGameListsTheSavedSlots()
        {
            StartInTheWorld();
            Main.Instance.saveLoadManager.SaveGame(2);
            EngineLoop.Run(5);
            PauseMenu pause = UIManager.Instance.PauseMenu;
            // The game is paused first, so the load list is opened from a paused world.
            GameManager.Inst.TogglePause();

            pause.LoadGame();

            SaveFileMenu menu = GameMain.inst._uiManager.SaveFileMenu;
            Assert.True(menu.IsOpen);
            Assert.Contains(menu.filesScrollContent.GetComponentsInChildren<FileButton>(true), b => b.ButtonName == "File_2");
        }

        // Each file clicked in the world's save menu is saved over once the question is answered yes.
        [Fact]
        public void EachNewFileTakesTheNextSlotAndAListedFileIsSavedOverInPlace()
        {
            StartInTheWorld();
            PauseMenu pause = UIManager.Instance.PauseMenu;
            SaveFileMenu menu = GameMain.inst._uiManager.SaveFileMenu;
            // Opens the file list from the pause menu, clicks the named button and answers the
            // question with its left button, the yes. It then runs a few frames so the save can
            // finish.
            void SaveInto(string inFile)
            {
                pause.LoadGame();
                EngineLoop.Step();
                menu.filesScrollContent.GetComponentsInChildren<FileButton>(true).Single(b => b.ButtonName == inFile).MainButton.onClick.Invoke();
                UIManager.Instance.QuestionDialog.ClickLeft();
                EngineLoop.Run(5);
            }
            float SavedGodVision(int inSlot)
            {
                // Reads a slot's file straight into records without touching the player's data, so
                // the saved value can be checked on its own.
                DataManager.Instance.LoadFileToMemory(Path.Combine(SaveDir, "SaveFiles", "File_" + inSlot, "Save" + DataManager.SaveFileExtension), SaveDir, out PlayerSave player, out BossSave boss, out PrefsSave prefs, out WorldSave world);
                return player.godVision;
            }

            DataManager.Instance.PlayerData.GodVision = 1f;
            // Two New File saves take slots 0 and 1, both with GodVision 1; the third save writes
            // 42 over File_0.
            SaveInto("New File");
            SaveInto("New File");
            DataManager.Instance.PlayerData.GodVision = 42f;
            SaveInto("File_0");

            // The folder names are sorted because GetDirectories does not promise an order;
            // exactly two folders show that saving over File_0 made no new slot.
            Assert.Equal(new[] { "File_0", "File_1" }, Directory.GetDirectories(Path.Combine(SaveDir, "SaveFiles")).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(42f, SavedGodVision(0));
            Assert.Equal(1f, SavedGodVision(1));
        }

        [Fact]
        public void AGameSavedIntoASlotIsListedWithThePlayTimeAndPreviewOfItsHeaderAndLoadsBack()
        {
            StartInTheWorld();
            DataManager.Instance.PlayerData.GodVision = 42f;
            // A 1x1 red texture is blitted into a 256x144 render texture that stays active during
            // the save; the test expects the slot's preview to be red.
            var screen = new RenderTexture(256, 144, 24);
            var red = new Texture2D(1, 1);
            red.SetPixel(0, 0, Color.red);
            Graphics.Blit(red, screen);
            RenderTexture.active = screen;

            Main.Instance.saveLoadManager.SaveGame(3);
            EngineLoop.Run(5);
            // The active render texture is cleared right after the save frames, so later rendering
            // does not draw into the red screen.
            RenderTexture.active = null;

            string path = Path.Combine(SaveDir, "SaveFiles", "File_3", "Save" + DataManager.SaveFileExtension);
            Assert.True(DataManager.Instance.SaveResult);
            Assert.True(File.Exists(path));

            SaveFileMenu menu = GameMain.inst._uiManager.SaveFileMenu;
            menu.OpenMenu(true);
            FileButton listed = menu.filesScrollContent.GetComponentsInChildren<FileButton>(true).Single(b => b.ButtonName == "File_3");
            // The listed play time must be DataManager.PlayTime formatted by FormatTimeInScreen,
            // the same text the header gives the menu.
            Assert.Equal(TalneRex.Utility.Constant.FormatTimeInScreen(DataManager.Instance.PlayTime), listed.time.text);
            Assert.Equal(Color.red, ((Texture2D)listed.image.texture).GetPixel(10, 10));

            DataManager.Instance.PlayerData.GodVision = 0f;
            // Loading takes two steps: the file into memory records, then those records into the
            // live data, where GodVision goes from 0 back to 42.
            Assert.True(DataManager.Instance.LoadFileToMemory(path, SaveDir, out PlayerSave player, out BossSave boss, out PrefsSave prefs, out WorldSave world));
            Assert.True(DataManager.Instance.LoadMemoryToData(player, boss, prefs, world));
            Assert.Equal(42f, DataManager.Instance.PlayerData.GodVision);
            Assert.Equal(Difficulty.Expert, DataManager.Instance.PlayerData.Difficulty);
        }

        [Fact]
        public void SavingANewFileAddsItsSlotToTheMenuAndTheNameList()
        {
            StartInTheWorld();
            SaveFileMenu menu = GameMain.inst._uiManager.SaveFileMenu;
            // An EventSystem is made and the New File button selected before the save, so the menu
            // is open with a selection when slot 4 is added.
            var events = new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            menu.OpenMenu(false);
            FileButton newFile = menu.filesScrollContent.GetComponentsInChildren<FileButton>(true).Single(b => b.IsNewFileButton);
            events.SetSelectedGameObject(newFile.gameObject);

            Main.Instance.saveLoadManager.JustSaveNewFile = true;
            Main.Instance.saveLoadManager.SaveGame(4);
            EngineLoop.Run(5);

            // The names list file holds exactly one line, File_4, since the folder started empty.
            Assert.Equal(new[] { "File_4" }, File.ReadAllLines(Main.Instance.saveLoadManager._fileNamesPath));
            FileButton added = menu.filesScrollContent.GetComponentsInChildren<FileButton>(true).Single(b => b.ButtonName == "File_4");
            // 150 is read as minutes: 150 = 2 × 60 + 30 gives "2hr 30m". The game was started at
            // Expert, which the panel shows as Hard.
            Main.Instance.saveLoadManager._gameDuration = 150f;
            added.MainButton.onClick.Invoke();
            Assert.Equal("File_4", menu.selectedFileName.text);
            Assert.Equal("Hard", menu.selectedFileDifficulty.text);
            Assert.Equal("2hr 30m", menu.selectedFilePlayTime.text);
        }

        // In the world, the pause menu's save button saves and goes back to the game, and so does cancelling the pause menu.
        [Fact]
        public void ThePauseMenusSaveAndItsCancelSaveTheGameAndResumeIt()
        {
            GameMain gameMain = StartInTheWorld();
            int saves = 0;
            // The handler counts every save, whether it is an autosave or not.
            gameMain.onSaveGame += autosave => saves++;

            Press(KeyCode.Escape);
            GameMain.inst._uiManager.PauseMenu.manualSave.onClick.Invoke();
            EngineLoop.Run(5);
            // The state is captured right after the save button, before the next presses change
            // the pause state.
            bool resumed = saves == 1 && !GameMain.Paused && !GameMain.inst._uiManager.MenuIsOpened;
            // The first Escape opens the pause menu again and the second cancels it; the cancel
            // counts as the second save.
            Press(KeyCode.Escape);
            Press(KeyCode.Escape);
            EngineLoop.Run(5);

            Assert.True(resumed);
            Assert.Equal(2, saves);
            Assert.False(GameMain.Paused);
            Assert.False(GameMain.inst._uiManager.MenuIsOpened);
        }

        // In the world, the file list's New File, answered yes, saves into a new slot, closes the list and goes back to the game.
        [Fact]
        public void ANewFileChosenInTheWorldsFileListSavesAndResumes()
        {
            StartInTheWorld();
            SaveFileMenu menu = GameMain.inst._uiManager.SaveFileMenu;
            Press(KeyCode.Escape);
            GameMain.inst._uiManager.PauseMenu.loadGame.onClick.Invoke();

            menu.filesScrollContent.GetComponentsInChildren<FileButton>(true).Single(b => b.IsNewFileButton).MainButton.onClick.Invoke();
            // The left button is the yes; the folder was emptied beforehand, so the new file takes
            // slot 0.
            GameMain.inst._uiManager.QuestionDialog.leftButton.onClick.Invoke();
            EngineLoop.Run(5);

            Assert.True(File.Exists(Main.Instance.saveLoadManager._fileFolderPath + "/File_0/" + Main.Instance.saveLoadManager._fileName));
            Assert.False(menu.IsOpen);
            Assert.False(GameMain.Paused);
        }

        [Fact]
        public void ThePlayersSaveCountsWoodAndFoodByTheirIDRangesAndBringsTheEquippedGearBack()
        {
            StartInTheWorld();
            PlayerData data = DataManager.Instance.PlayerData;
            // Wood and stone both go into the Resource tab, but only wood counts, and the berries
            // count as food, so the expected totals are 1 and 1.
            data.AddToInventory(GameData.CreateItem(TalneRex.TalneRexConstants.WoodDataID), InventoryTabType.Resource);
            data.AddToInventory(GameData.CreateItem("ID_Stone01"), InventoryTabType.Resource);
            data.AddToInventory(GameData.CreateItem("ID_Berries01"), InventoryTabType.Consumable);
            var club = (MeleeData)GameData.CreateItem("ID_Club01");
            // A stack index of 3 is set on the equipped club so the load has a value besides the
            // Id to restore.
            club._stackIndex = 3;
            data._equippedMelee = club;

            PlayerSave save = data.Save(PlayerData.SaveOption.UseCurrentLocation);
            Assert.Equal(new[] { 1, 1 }, new[] { save.wood, save.food });

            Assert.True(data.Load(save));
            // The load builds a new MeleeData, not the saved instance, while keeping its Id and
            // stack index.
            Assert.NotSame(club, data._equippedMelee);
            Assert.Equal("ID_Club01", data._equippedMelee.Id);
            Assert.Equal(3, data._equippedMelee._stackIndex);
        }

        [Fact]
        public void TheArrowSlotLinkedInASaveIsLinkedToTheLoadedSlot()
        {
            StartInTheWorld();
            PlayerData data = DataManager.Instance.PlayerData;
            data.AddToInventory(GameData.CreateItem(TalneRex.TalneRexConstants.ArrowDataID), InventoryTabType.Resource);
            // The link points at the first Resource slot; after the load it must point at the new
            // slot object in that place, not the old one.
            data._linkedProjectileSlot = data._inventory[(int)InventoryTabType.Resource][0];

            Assert.True(data.Load(data.Save(PlayerData.SaveOption.UseCurrentLocation)));

            Assert.Same(data._inventory[(int)InventoryTabType.Resource][0], data._linkedProjectileSlot);
        }

        [Fact]
        public void AnAutoSaveTriggerSavesWhenThePlayerEntersIt()
        {
            StartInTheWorld();
            var player = new GameObject("Player");
            // The object stays inactive while its tag and components are set, so the Player only
            // wakes once it is fully built.
            player.SetActive(false);
            player.tag = "Player";
            // At x = 20 the player is outside the trigger, a 4-unit box at the origin that spans
            // -2 to 2.
            player.transform.position = new Vector3(20f, 0f, 0f);
            player.AddComponent<CharacterController>();
            player.AddComponent<Player>();
            player.SetActive(true);

            // The trigger's link below reads this pref through DataManager.LinkPrefsData; it is
            // set to true before the trigger becomes active.
            DataManager.Instance.PrefsData.GetBool("CaveEntranceAutoSave").Value = true;
            var go = new GameObject("TriggerAutoSave");
            go.SetActive(false);
            var box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(4f, 4f, 4f);
            box.isTrigger = true;
            var trigger = go.AddComponent<TriggerAutoSave>();
            trigger.m_TriggerLinks = new TriggerLink[0];
            trigger.linkDataOnAutoSave = new LinkBool { _className = DataManager.LinkPrefsData, _fieldName = "CaveEntranceAutoSave", _object = DataManager.Instance.PrefsData };
            go.SetActive(true);

            EngineLoop.RunSeconds(0.5f);
            // Half a second outside the box leaves no autosave.
            Assert.Empty(DataManager.Instance.GetSaveFiles(false, true));

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(1f);

            FileInfo autosave = Assert.Single(DataManager.Instance.GetSaveFiles(false, true));
            // The autosave is named after DataManager.SaveFileName with the save extension.
            Assert.Equal(DataManager.Instance.SaveFileName + DataManager.SaveFileExtension, autosave.Name);
            Assert.True(trigger._autoSaved);
            // Not again while the player stays in it.
            EngineLoop.RunSeconds(1f);
            Assert.Single(DataManager.Instance.GetSaveFiles(false, true));
        }

        [Fact]
        public void ASaveShrineActivatedByANewGameSavesTheGameWhenThePlayerUsesIt()
        {
            SaveShrine shrine = null;
            // The shrine is placed in the sceneLoaded callback, so it comes into the world scene
            // as that scene loads.
            StartInTheWorld(() => shrine = Place<SaveShrine>(new Vector3(1f, 0f, 0f), s =>
            {
                // These components go onto the actor prefab, so the player built from it has them
                // when the shrine's cutscene needs them.
                foreach (var part in new[] { typeof(Rigidbody), typeof(Animator), typeof(InteractionHandler), typeof(TPCamera.ThirdPersonCameraController), typeof(CinematicSideOffset) })
                    GameData.Instance.PrefabActor.prefab.AddComponent(part);
                s.gameObject.AddComponent<BoxCollider>();
                s.glowMatFade = s.gameObject.AddComponent<FadeMaterialFloat>();
                s.glowMatFade.target = s.gameObject.AddComponent<MeshRenderer>();
                // A material with a null shader is enough to hold the _Glow float that the fade
                // drives from 1 to 0 over 0.5 s.
                s.glowMatFade.target.sharedMaterial = new Material((Shader)null);
                s.glowMatFade.target.sharedMaterial.SetFloat("_Glow", 1f);
                s.glowMatFade.propName = "_Glow";
                s.glowMatFade.time = 0.5f;
            }));
            bool mainTitle = false;
            GameManager.Events.GetEvent(EEvents.MainTitle).AddListener(_ => mainTitle = true);
            Assert.True(shrine.ShowPrompt);
            Player player = GameMain.inst.InGameMode.MainPlayer;
            // The cutscene needs these managers and the HUD's groups to exist; it lasts 2 s and
            // looks at the shrine.
            Make<InventoryManager>();
            Make<UI_HUD>().gameObject.AddComponent<TransparentGroup>().gameObject.AddComponent<CanvasGroup>();
            Make<WeatherManager>();
            var effects = Make<CameraEffectsManager>();
            effects.globalFog = effects.gameObject.AddComponent<UnityStandardAssets.ImageEffects.GlobalFog>();
            shrine.onSaveCutscene = Make<CutsceneController>();
            shrine.onSaveCutscene.time = 2f;
            shrine.onSaveCutscene.lookAt = shrine.transform;
            shrine.onSaveCutscene.player = player;
            shrine.onSaveCutscene.blackFade = shrine.onSaveCutscene.gameObject.AddComponent<FullscreenFade>();
            shrine.onSaveCutscene._cameraEffectsManager = effects;

            // The interact button is held for a single frame.
            Input.SetButton(Player.InteractButton, true);
            EngineLoop.Step();
            Input.SetButton(Player.InteractButton, false);
            // After 1 s the 0.5 s glow fade has finished, but the 2 s cutscene is still running.
            EngineLoop.RunSeconds(1f);

            // The glow has faded out, the cutscene still plays: nothing is saved yet.
            Assert.Equal(0f, shrine.glowMatFade.target.material.GetFloat("_Glow"));
            Assert.True(mainTitle);
            Assert.Empty(DataManager.Instance.GetSaveFiles(false, false));

            // With 1.5 s more, the time passes the cutscene's 2 s, and the save is named
            // ManualSaveFileName.
            EngineLoop.RunSeconds(1.5f);
            FileInfo save = Assert.Single(DataManager.Instance.GetSaveFiles(false, false));
            Assert.Equal(DataManager.ManualSaveFileName + DataManager.SaveFileExtension, save.Name);
            // Once the player's state is done with the shrine, he is let go: the god mode is as it was.
            Assert.False(player.isGod);
            Assert.Null(player.interactable);
        }

        [Fact]
        public void TheNameEnteredForANewGameIsTheFileTheTimedAutoSaveWrites()
        {
            NewGameFromMenu("Journey");

            // With frames of 0.25 s, running until 5 s before AutoSaveCountdown writes nothing,
            // and 10 s more passes the countdown by 5 s.
            EngineLoop.FrameTime = 0.25f;
            EngineLoop.RunSeconds(DataManager.AutoSaveCountdown - 5f);
            Assert.Empty(DataManager.Instance.GetSaveFiles(false, true));
            EngineLoop.RunSeconds(10f);

            FileInfo save = Assert.Single(DataManager.Instance.GetSaveFiles(false, true));
            Assert.Equal("Journey" + DataManager.SaveFileExtension, save.Name);
            // The countdown is restarted by the save, so it lies within 10 s of its full value.
            Assert.InRange(DataManager.Instance._autoSaveCountdown, DataManager.AutoSaveCountdown - 10f, DataManager.AutoSaveCountdown);
        }

        // An autosave clears only autosaves past their count, however many other files the folder holds.
        [Fact]
        public void AnAutoSaveAmongManyFilesKeepsTheFewAutoSaves()
        {
            GameMain gameMain = StartInTheWorld();
            // Six manual files and one autosave-named file are made empty; the autosave is dated a
            // day back, so it is the oldest autosave present.
            for (int i = 0; i < 6; i++)
                File.WriteAllText(Path.Combine(SaveDir, "Manual" + i + DataManager.SaveFileExtension), "");
            string autosave = Path.Combine(SaveDir, "Cave" + DataManager.AutoSaveAppend + DataManager.SaveFileExtension);
            File.WriteAllText(autosave, "");
            File.SetLastWriteTime(autosave, System.DateTime.Now.AddDays(-1));

            gameMain.Save(false, true);
            EngineLoop.Run(5);
            Assert.True(DataManager.Instance.SaveResult);
            Assert.True(File.Exists(autosave));
        }

        [Fact]
        public void NothingIsSavedOutsideTheWorld()
        {
            GameMain gameMain = FirstScene.Build();
            EngineLoop.RunSeconds(8f);
            AcceptEula(gameMain);

            // Save is called from the menu, outside the world; SaveResult is false and no file is
            // written.
            gameMain.Save(false, false);
            EngineLoop.Run(5);

            Assert.False(DataManager.Instance.SaveResult);
            Assert.Empty(DataManager.Instance.GetSaveFiles(false, true));
        }

        [Fact]
        public void AFileNameThatLeavesTheSaveFolderOrLooksLikeAnAutoSaveIsRefused()
        {
            // Init sets up the data manager alone, without booting the game.
            DataManager data = DataManager.Init();

            // These names are refused: a path out of the folder, an autosave suffix, 33 characters
            // and the empty name. None of them turns on manual saving.
            Assert.False(data.CheckValidFileName("../Other", true));
            Assert.False(data.CheckValidFileName("Cave" + DataManager.AutoSaveAppend, true));
            Assert.False(data.CheckValidFileName(new string('a', 33), true));
            Assert.False(data.CheckValidFileName("", true));
            Assert.False(data.AllowManualSave);

            // With false, the name is only checked and SaveFileName stays unchanged; with true, it
            // is taken as the save name and manual saving is allowed.
            Assert.True(data.CheckValidFileName("Before the boss", false));
            Assert.NotEqual("Before the boss", data.SaveFileName);
            Assert.True(data.CheckValidFileName("Before the boss", true));
            Assert.Equal("Before the boss", data.SaveFileName);
            Assert.True(data.AllowManualSave);
        }
    }
}

using System.IO;
using System.Linq;
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J03: GameMain saves the game into a file under persistentDataPath with the data manager's names; the save-file menu lists
    // it and loads it back into the player's data; an autosave trigger saves when the player walks into it.
    public class SaveGameTests : EngineTest
    {
        static string SaveDir => Application.persistentDataPath;

        public SaveGameTests()
        {
            DataManager._instance = null;
            GameMain.alreadyCreate = false;
            GameMain._changingScene = false;
            GameMain._shuttingDown = false;
            GameMain._paused = false;
            if (Directory.Exists(SaveDir))
                foreach (string f in Directory.GetFiles(SaveDir, "*" + DataManager.SaveFileExtension)) File.Delete(f);
        }

        // Boots the first scene to the menu, starts a new game at expert and waits for the world: the data starts the new game.
        static GameMain StartInTheWorld()
        {
            var tables = Make<StaticDataManager>();
            tables.StartCoroutine(tables.Init());
            GameMain gameMain = FirstScene.Build();
            EngineLoop.RunSeconds(8f);
            AcceptEula(gameMain);
            gameMain.NewGame(Difficulty.Expert);
            for (int frame = 0; frame < 60 && !(gameMain.CurrentMode is InGameMode); frame++)
                EngineLoop.Step();
            DataManager.Instance.NewGame(Difficulty.Expert);
            return gameMain;
        }

        static SaveFileMenu MakeSaveFileMenu()
        {
            // The button prefab: a template under an inactive holder, as prefabs stay out of the scene.
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            var prefab = new GameObject("FileButton");
            prefab.transform.SetParent(holder.transform, false);
            var button = prefab.AddComponent<FileButton>();
            button.mainButton = prefab.AddComponent<Button>();
            button.time = new GameObject("Time").AddComponent<TMPro.TextMeshProUGUI>();
            button.time.transform.SetParent(prefab.transform, false);
            button.image = new GameObject("Image").AddComponent<RawImage>();
            button.image.transform.SetParent(prefab.transform, false);

            var go = new GameObject("SaveFileMenu");
            go.SetActive(false);
            var menu = go.AddComponent<SaveFileMenu>();
            menu.fileButtonPrefab = button;
            menu.filesScrollContent = new GameObject("Files").AddComponent<RectTransform>();
            menu.newFileButton = new GameObject("NewFile").AddComponent<Button>();
            menu.backButton = new GameObject("Back").AddComponent<Button>();
            menu.saveGameTitle = new GameObject("SaveTitle");
            menu.loadGameTitle = new GameObject("LoadTitle");
            go.SetActive(true);
            return menu;
        }

        [Fact]
        public void AGameSavedByGameMainIsListedByTheSaveMenuAndLoadsBackTheSamePlayerData()
        {
            GameMain gameMain = StartInTheWorld();
            DataManager.Instance.PlayerData.GodVision = 42f;

            gameMain.Save(false, false);
            EngineLoop.Run(5);

            string path = Path.Combine(SaveDir, DataManager.ManualSaveFileName + DataManager.SaveFileExtension);
            Assert.True(DataManager.Instance.SaveResult);
            Assert.True(File.Exists(path));

            DataManager.Instance.PlayerData.GodVision = 0f;
            SaveFileMenu menu = MakeSaveFileMenu();
            menu.OpenMenu(true);

            FileButton[] listed = menu.filesScrollContent.GetComponentsInChildren<FileButton>(true);
            FileButton saved = listed.Single(b => b.ButtonName == DataManager.ManualSaveFileName);
            Assert.Equal(path, saved.FileContainTexts[0]);
            Assert.Equal(0f, DataManager.Instance.PlayerData.GodVision);

            saved.MainButton.onClick.Invoke();
            Assert.Equal(42f, DataManager.Instance.PlayerData.GodVision);
            Assert.Equal(Difficulty.Expert, DataManager.Instance.PlayerData.Difficulty);
            Assert.Same(gameMain, GameMain.inst);
        }

        [Fact]
        public void ThePlayersSaveCountsWoodAndFoodByTheirIDRangesAndBringsTheEquippedGearBack()
        {
            StartInTheWorld();
            var tables = Make<StaticDataManager>();
            tables.StartCoroutine(tables.Init());
            EngineLoop.Run(10);
            PlayerData data = DataManager.Instance.PlayerData;
            data.AddToInventory(GameData.CreateItem(TalneRex.TalneRexConstants.WoodDataID), InventoryTabType.Resource);
            data.AddToInventory(GameData.CreateItem("ID_Stone01"), InventoryTabType.Resource);
            data.AddToInventory(GameData.CreateItem("ID_Berries01"), InventoryTabType.Consumable);
            var club = (MeleeData)GameData.CreateItem("ID_Club01");
            club._stackIndex = 3;
            data._equippedMelee = club;

            PlayerSave save = data.Save(PlayerData.SaveOption.UseCurrentLocation);
            Assert.Equal(new[] { 1, 1 }, new[] { save.wood, save.food });

            Assert.True(data.Load(save));
            Assert.NotSame(club, data._equippedMelee);
            Assert.Equal("ID_Club01", data._equippedMelee.Id);
            Assert.Equal(3, data._equippedMelee._stackIndex);
        }

        [Fact]
        public void AnAutoSaveTriggerSavesWhenThePlayerEntersIt()
        {
            StartInTheWorld();
            var player = new GameObject("Player");
            player.SetActive(false);
            player.tag = "Player";
            player.transform.position = new Vector3(20f, 0f, 0f);
            player.AddComponent<CharacterController>();
            player.AddComponent<Player>();
            player.SetActive(true);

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
            Assert.Empty(DataManager.Instance.GetSaveFiles(false, true));

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(1f);

            FileInfo autosave = Assert.Single(DataManager.Instance.GetSaveFiles(false, true));
            Assert.StartsWith(DataManager.AutoSaveFileName, autosave.Name);
            Assert.EndsWith(DataManager.AutoSaveAppend + DataManager.SaveFileExtension, autosave.Name);
            Assert.True(trigger._autoSaved);
            // Not again while the player stays in it.
            EngineLoop.RunSeconds(1f);
            Assert.Single(DataManager.Instance.GetSaveFiles(false, true));
        }

        [Fact]
        public void OnlyTheNewestAutoSavesAreKeptBesideTheManualSaves()
        {
            StartInTheWorld();
            GameMain.inst.Save(false, false, "Kept");
            EngineLoop.Run(3);

            for (int i = 0; i < DataManager.AutoSaveFileCount + 2; i++)
            {
                GameMain.inst.Save(false, true);
                EngineLoop.Run(3);
            }

            FileInfo[] files = DataManager.Instance.GetSaveFiles(true, true);
            Assert.Equal(DataManager.AutoSaveFileCount, files.Count(f => f.Name.Contains(DataManager.AutoSaveAppend)));
            Assert.Contains(files, f => f.Name == "Kept" + DataManager.SaveFileExtension);
            Assert.Equal(new[] { "Kept" + DataManager.SaveFileExtension }, DataManager.Instance.GetSaveFiles(true, false).Select(f => f.Name));
        }

        [Fact]
        public void NothingIsSavedOutsideTheWorld()
        {
            GameMain gameMain = FirstScene.Build();
            EngineLoop.RunSeconds(8f);
            AcceptEula(gameMain);

            gameMain.Save(false, false);
            EngineLoop.Run(5);

            Assert.False(DataManager.Instance.SaveResult);
            Assert.Empty(DataManager.Instance.GetSaveFiles(false, true));
        }

        [Fact]
        public void AFileNameThatLeavesTheSaveFolderOrLooksLikeAnAutoSaveIsRefused()
        {
            DataManager data = DataManager.Init();

            Assert.False(data.CheckValidFileName("../Other", true));
            Assert.False(data.CheckValidFileName("Cave" + DataManager.AutoSaveAppend, true));
            Assert.False(data.CheckValidFileName(new string('a', 33), true));
            Assert.False(data.CheckValidFileName("", true));
            Assert.False(data.AllowManualSave);

            Assert.True(data.CheckValidFileName("Before the boss", false));
            Assert.NotEqual("Before the boss", data.SaveFileName);
            Assert.True(data.CheckValidFileName("Before the boss", true));
            Assert.Equal("Before the boss", data.SaveFileName);
            Assert.True(data.AllowManualSave);
        }
    }
}

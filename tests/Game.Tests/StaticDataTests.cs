/*
 * Checks the static data layer. A StaticDataManager is built in the test engine and its Init
 * coroutine is pumped through the engine loop; each test then reads records, localization strings
 * and difficulty values out of the loaded tables. Unity errors logged while a test runs are
 * gathered into a list, so a test can require that none appeared or that a given one did. The last
 * two tests skip the manager and drive Spreadsheet parsing and the passive-column reader directly
 * on CSV text held in memory.
 */
using System.Collections.Generic;
using System.IO;
using TalneRex.Data;
using TalneRex.Manager;
using TalneRex.Utility;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StaticDataTests : EngineTest
    {
        /// <summary>
        /// Holds the message of each LogType.Error raised for the life of this test instance. The
        /// shipped-tables test requires it to stay empty, and the missing-file and
        /// missing-localization tests look for their message in it.
        /// </summary>
        readonly List<string> errors = new List<string>();

        public StaticDataTests()
        {
            // Clears the cached AddressableCache singleton so Instance is rebuilt for this test,
            // and a DataRoot redirected by the missing-file test does not carry over into others.
            AddressableCache._instance = null;
            // Only Error-level messages are kept. Warnings and plain logs never reach the list.
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };
        }

        /// <summary>
        /// Makes a manager, after optionally pointing the cache at another data folder, and steps
        /// the engine loop until Initialized is true or ten steps have passed. The cap stops a load
        /// that never finishes from hanging the test. Callers assert Initialized themselves, so a
        /// load that needs more than ten steps shows up as a failed assertion.
        /// </summary>
        StaticDataManager LoadTables(string dataRoot = null)
        {
            // Set before the manager is made, so its Init reads the tables from the redirected
            // folder.
            if (dataRoot != null) AddressableCache.Instance.DataRoot = dataRoot;
            var manager = Make<StaticDataManager>();
            manager.StartCoroutine(manager.Init());
            for (int i = 0; i < 10 && !manager.Initialized; i++) EngineLoop.Step();
            return manager;
        }

        [Fact]
        public void StaticDataManagerLoadsTheShippedTablesAndFindsRecordsById()
        {
            var manager = LoadTables();

            Assert.True(manager.Initialized);
            Assert.Same(manager, StaticDataManager.Instance);
            Assert.Empty(errors);
            Assert.Equal(12f, manager.SDMelee.GetRecord("ID_Club01").damage);
            Assert.Equal(20, manager.SDProjectile.GetRecord("ID_Arrow01").StackCount);
            Assert.True(manager.SDConsumable.GetRecord("ID_Meat01").AbleToCook);
            Assert.Equal(EquipLocationType.Bag, manager.SDOutfit.GetRecord("ID_BagElite").slot);
            Assert.Equal(80f, manager.SDActor.GetRecord("ID_Wolf01").healthMax);
            Assert.Equal(new[] { "ID_Wood01", "ID_Stone01" }, manager.SDBlueprint.GetRecord("ID_BlueprintArrow01").craftMaterials);
            Assert.Equal("No space left in your inventory.", manager.SDLocalization.GetLocalization("LID_NoSpace"));
            // GetFloat reports through its bool result whether the value was found and hands the
            // value out through chance. The Expert column of SpawnChanceUndead is expected to read
            // 25.
            Assert.True(manager._sdDifficulty.GetFloat("SpawnChanceUndead", Difficulty.Expert, out float chance));
            Assert.Equal(25f, chance);
            Assert.Equal("ID_QuestRaven01", StaticDataManager.GetItemData<SRQuest>("ID_QuestRaven01").id);
        }

        [Fact]
        public void AnInactiveRecordIsNotHandedOut()
        {
            var manager = LoadTables();

            // The inactive record is still parsed into AllRecords. Both lookups, GetRecord and
            // GetItemData, return null for it, while an active record of the same table is still
            // returned.
            Assert.True(manager.SDMelee.AllRecords.ContainsKey("ID_AxeBeta01"));
            Assert.Null(manager.SDMelee.GetRecord("ID_AxeBeta01"));
            Assert.Null(StaticDataManager.GetItemData<SRMelee>("ID_AxeBeta01"));
            Assert.NotNull(StaticDataManager.GetItemData<SRMelee>("ID_Axe01"));
        }

        [Fact]
        public void AMissingDataFileIsReportedAndTheOtherTablesStillLoad()
        {
            // A fresh folder under the temp path, named with a GUID so separate runs do not share
            // it, gets a copy of every shipped StaticData file except Melee.json.
            string root = Path.Combine(Path.GetTempPath(), "game-tests-data-" + System.Guid.NewGuid().ToString("N"));
            string shipped = AddressableCache.Instance.DataRoot;
            Directory.CreateDirectory(Path.Combine(root, "StaticData"));
            foreach (string file in Directory.GetFiles(Path.Combine(shipped, "StaticData")))
                if (Path.GetFileName(file) != "Melee.json")
                    File.Copy(file, Path.Combine(root, "StaticData", Path.GetFileName(file)));
            // The folder is deleted in finally, so it goes even when an assertion fails.
            try
            {
                var manager = LoadTables(root);

                // Initialization still completes with one table absent. Melee stays uninitialised
                // and answers null, while Range, loaded from its copied file, works as usual.
                Assert.True(manager.Initialized);
                Assert.Contains("StaticData/Melee is missing", errors);
                Assert.False(manager.SDMelee.Initialized);
                Assert.Null(manager.SDMelee.GetRecord("ID_Club01"));
                Assert.True(manager.SDRange.Initialized);
                Assert.NotNull(manager.SDRange.GetRecord("ID_Bow01"));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ALanguageWithoutItsFileReportsTheLocalizationMissing()
        {
            var manager = LoadTables();
            manager.SDLocalization.Language = Language.Japanese;
            // The loop is run after the switch so the localization table has frames in which to
            // look for the Japanese file. The language keeps its new value even though no file was
            // found, and an unknown id then reads as the empty string when the second argument is
            // false.
            EngineLoop.Run(2);

            Assert.Contains("Localization is missing", errors);
            Assert.Equal(Language.Japanese, manager.SDLocalization.Language);
            Assert.Equal("", manager.SDLocalization.GetLocalization("LID_Unknown", false));
        }

        [Fact]
        public void SpreadsheetReadsTypedCellsUnderItsHeadingsWithDefaults()
        {
            var sheet = new Spreadsheet();
            // A heading row plus two data rows. Quoted cells keep their commas, so "1.5,2" and
            // "Club, heavy" are one cell each. Row 1 has an empty Damage, an Equip of 0, a Slot
            // that names no EquipLocationType value and an empty Offset, which exercises each
            // getter's fallback.
            var text = new TextAsset("ID,Damage,Equip,Slot,Offset,Name\nID_Club01,12.5,true,Melee,\"1.5,2\",\"Club, heavy\"\nID_Bow01,,0,Nowhere,,Bow\n") { name = "Weapons" };

            Assert.True(sheet.ParseFile(text));
            Assert.Equal("Weapons", sheet.Name);
            // Only data rows are counted, so the heading row is left out and the count is two.
            Assert.Equal(2, sheet.GetNumRows());
            Assert.Equal(1, sheet.GetHeadingIndex("Damage"));
            Assert.Equal(-1, sheet.GetHeadingIndex("Missing"));
            Assert.Equal(12.5f, sheet.GetFloat("Damage", 0, 0f));
            // An empty cell yields the caller's default, 7, not zero.
            Assert.Equal(7f, sheet.GetFloat("Damage", 1, 7f));
            Assert.True(sheet.GetBool("Equip", 0, false));
            // A cell of 0 reads as false even though the default passed is true.
            Assert.False(sheet.GetBool("Equip", 1, true));
            Assert.Equal(EquipLocationType.Melee, sheet.GetEnum("Slot", 0, EquipLocationType.None));
            // A name that is not an EquipLocationType value falls back to the default, None.
            Assert.Equal(EquipLocationType.None, sheet.GetEnum("Slot", 1, EquipLocationType.None));
            // The quoted pair is split at its comma into x 1.5 and y 2.
            Assert.Equal(new Vector2(1.5f, 2f), sheet.GetVector2("Offset", 0, Vector2.zero));
            Assert.Equal("Club, heavy", sheet.GetValue("Name", 0, ""));
            // Row 5 does not exist in a two-row sheet, so the default comes back. The next line
            // does the same for a heading that does not exist.
            Assert.Equal("none", sheet.GetValue("Name", 5, "none"));
            Assert.Equal(3, sheet.GetInt("Missing", 0, 3));
        }

        [Fact]
        public void AnItemReadsItsPassivesFromSpreadsheetColumnPairs()
        {
            var sheet = new Spreadsheet();
            // Passives sit in P/V column pairs. The third pair is left empty, and a fourth pair
            // follows it.
            sheet.ParseFile(new TextAsset("ID,P1,V1,P2,V2,P3,V3,P4,V4\nID_Club01,Strong,1.5,Quick,2,,,Tough,4\n"));
            // The record is given an array of ready SRPassive objects before the read, one for
            // each of the MaxPassiveCount slots. The four-element expected arrays below take that
            // count to be four.
            var melee = new SRMelee { passives = new SRPassive[SRItemWithPassive.MaxPassiveCount] };
            for (int i = 0; i < melee.passives.Length; i++) melee.passives[i] = new SRPassive();

            melee.GetPassiveRecord(sheet, 1, 0);

            // The empty third pair gives an empty id and a value of 0. The fourth pair is still
            // read after that gap.
            Assert.Equal(new[] { "Strong", "Quick", "", "Tough" }, System.Array.ConvertAll(melee.passives, p => p.id));
            Assert.Equal(new[] { 1.5f, 2f, 0f, 4f }, System.Array.ConvertAll(melee.passives, p => p.value));
        }
    }
}

/*
 * Each test builds a save record from a fresh object, passes it through the same path a file would
 * use, and checks what a second object gets back. For prefs and boss progress, that path is Save,
 * then JsonUtility, then the record type's versioned Load. The file header instead goes through a
 * BinaryWriter and BinaryReader on a MemoryStream. The LinkBool tests bind a link to a pref by
 * class and field name and check reads, writes and the fallback. The last test runs the
 * SetPrefsBool action and reads the flag back from the stored PlayerPrefs.
 */
using System.IO;
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using TalneRex.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The records a save file is made of, the prefs kept in it, and the prefs kept in PlayerPrefs.
    public class SaveDataTests : EngineTest
    {
        [Fact]
        public void PrefsComeBackFromTheirSaveRecord()
        {
            var prefs = new PrefsData();
            prefs.GetBool("CaveEntranceAutoSave").Value = true;
            // The default of 2 only applies until the value is set, so the loaded 5 shows the
            // assigned value was saved, not the default.
            prefs.GetInt("TotemsUsed", 2).Value = 5;
            // Brightness is only created through its default and never assigned, so reading 0.5
            // after the load shows that a defaulted pref is saved too.
            prefs.GetFloat("Brightness", 0.5f);

            // The JSON text stands between Save and Load, so the test covers serialization as well
            // as the copy into a new PrefsData.
            string json = JsonUtility.ToJson(prefs.Save(true));
            var loaded = new PrefsData();
            Assert.True(loaded.Load(PrefsSave.Load(PrefsSave.LatestVersion, json)));

            Assert.True(loaded.GetBool("CaveEntranceAutoSave").Value);
            Assert.Equal(5, loaded.GetInt("TotemsUsed").Value);
            Assert.Equal(0.5f, loaded.GetFloat("Brightness").Value);
            // The test expects _optionSetting to exist after a load even though no option was set
            // before saving.
            Assert.NotNull(loaded._optionSetting);
        }

        [Fact]
        public void ALinkToThePrefsReadsAndWritesThePrefOfItsName()
        {
            var prefs = new PrefsData();
            var link = new LinkBool { _className = "PrefsData", _fieldName = "CaveEntranceAutoSave", _object = prefs };
            // Init(false) reports success for a link whose class and field name a pref.
            Assert.True(link.Init(false));
            Assert.False(link.Value);

            prefs.GetBool("CaveEntranceAutoSave").Value = true;
            Assert.True(link.Value);
            // invertGetValue only flips reads: the pref is true and the link now reads false.
            link.invertGetValue = true;
            Assert.False(link.Value);

            // The write is not inverted: writing false through the inverted link stores false in
            // the pref.
            link.Value = false;
            Assert.False(prefs.GetBool("CaveEntranceAutoSave").Value);
        }

        [Fact]
        public void AReadOnlyLinkLeavesThePrefAndALinkWithoutItsFieldIsNotValid()
        {
            var prefs = new PrefsData();
            // This link has no _className and is initialised with true; the test expects the write
            // through it never to reach the Seen pref.
            var link = new LinkBool { _fieldName = "Seen", _object = prefs };
            link.Init(true);
            link.Value = true;
            Assert.False(prefs.GetBool("Seen").Value);

            var boss = new BossData();
            var toBoss = new LinkBool { _className = "BossData", _fieldName = "yetiAlive", _object = boss, _defaultValue = true };
            // Init reports false for this BossData link, and Value then falls back to
            // _defaultValue, here true.
            Assert.False(toBoss.Init(true));
            Assert.True(toBoss.Value);
        }

        [Fact]
        public void ASaveOfAnOlderVersionIsMarkedForRespawn()
        {
            var header = new FileHeader();
            // NextPart chains header parts; the player part is two versions behind its latest,
            // while the world part is current.
            header.player = header.NextPart(null, PlayerSave.LatestVersion - 2, "{}");
            header.world = header.NextPart(header.player, WorldSave.LatestVersion, "{\"spawnEventID\":3}");
            Assert.True(header.VersionNeedRespawn);
            Assert.Equal(2, header.world.index);
            Assert.Equal(18, header.world.count);

            var stream = new MemoryStream();
            // After the header is written, the stream is rewound and read into a new FileHeader,
            // so the older player version and the respawn flag must survive the binary round trip.
            header.WriteTo(new BinaryWriter(stream));
            stream.Position = 0;
            var read = new FileHeader();
            read.FromInputStream(new BinaryReader(stream));
            Assert.Equal(PlayerSave.LatestVersion - 2, read.player.version);
            Assert.True(read.VersionNeedRespawn);

            // Loading an old-version record keeps the version it was read from in ConvertVersion,
            // and the raw difficulty 2 reads as Expert.
            var player = PlayerSave.Load(read.player.version, "{\"difficulty\":2,\"locationName\":\"NornHome\"}");
            Assert.Equal(PlayerSave.LatestVersion - 2, player.ConvertVersion);
            Assert.Equal((int)Difficulty.Expert, player.difficulty);

            // With only the player part raised to its latest version, the flag clears, so here it
            // came from that part alone.
            header.player.version = PlayerSave.LatestVersion;
            Assert.False(header.VersionNeedRespawn);
        }

        [Fact]
        public void BossProgressComesBackFromItsSaveRecord()
        {
            var boss = new BossData();
            // ResetValue fills in the defaults; phoenixAlive is never set, so its true after the
            // load comes from them.
            boss.ResetValue();
            boss.yetiAlive = false;
            boss.yetiDefeatedTime = 312f;
            boss.lastBossDefeated = "Yeti";

            var loaded = new BossData();
            Assert.True(loaded.Load(BossSave.Load(BossSave.LatestVersion, JsonUtility.ToJson(boss.Save()))));
            Assert.False(loaded.yetiAlive);
            Assert.True(loaded.phoenixAlive);
            Assert.Equal(312f, loaded.yetiDefeatedTime);
            Assert.Equal("Yeti", loaded.lastBossDefeated);
            Assert.Equal(7, loaded.EchoBossCount);
            // A null record is refused, and so is a record whose gameName differs from the one
            // Save wrote.
            Assert.False(loaded.Load(null));
            BossSave otherGame = boss.Save();
            otherGame.gameName = "OtherGame";
            Assert.False(new BossData().Load(otherGame));
        }

        [Fact]
        public void SetPrefsBoolKeepsTheFlagInPlayerPrefs()
        {
            var task = new SetPrefsBool { prefsName = "SeenIntro", value = new BBParameter<bool>(true) };
            // The action runs with no agent or blackboard; Save and Reload make the read come from
            // the stored prefs, and the -1 default shows whether the key exists at all.
            task.Execute(null, null);
            PlayerPrefs.Save();
            PlayerPrefs.Reload();
            Assert.Equal(1, PlayerPrefs.GetInt("SeenIntro", -1));

            task.value = new BBParameter<bool>(false);
            task.Execute(null, null);
            Assert.Equal(0, PlayerPrefs.GetInt("SeenIntro", -1));
        }
    }
}

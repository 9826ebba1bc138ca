/*
 * Holds the game's player, world, boss and prefs data in one shared instance and moves it to and
 * from .sav files in the persistent data folder. The Save coroutine checks the scene, picks a file
 * name, adds the elapsed play time, writes with InternalSave, updates preview and replay
 * reference, then prunes the oldest files. Loading is a chain: LoadFileToMemory parses the file
 * and keeps its header, LoadMemoryToData applies it and sets flags, and PostNewOrLoadInGame fires
 * the respawn event and clears them. PeekHeader reads only the front of a file for a file button.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using DarkTonic.MasterAudio;
using TalneRex.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace TalneRex.Manager
{
    public partial class DataManager
    {
        public const string NoLinkClass = "None";
        public const string LinkBossData = "BossData";
        public const string LinkWorldData = "WorldData";
        public const string LinkPrefsData = "PrefsData";
        
        /// <summary>
        /// Marks autosave files: autosave pruning only counts names containing it, and
        /// CheckValidFileName refuses manual names containing it.
        /// </summary>
        public const string AutoSaveAppend = "_Autosave";
        public const string AutoSaveFileName = "Auto Save";
        public const string ManualSaveFileName = "Manual Save";
        
        /// <summary>
        /// Autosaves are trimmed to the 5 newest, while the 200 limit applies to all .sav files
        /// together after a manual save.
        /// </summary>
        public const int AutoSaveFileCount = 5;
        public const int ManualSaveFileCount = 200;
        /// <summary>
        /// This is 600 seconds, counted down by Time.deltaTime in CountAutoSaveTime.
        /// </summary>
        public const float AutoSaveCountdown = 10 * 60;
        public const string SaveFileExtension = ".sav";
        
        public static DataManager _instance;
        public string _saveFileName;
        public PlayerData _playerData;
        public WorldData _worldData;
        public BossData _bossData;
        public BossData _extraBossData;
        public PrefsData _prefsData;
        /// <summary>
        /// Holds the seconds left until the next autosave. Init, every autosave, and Save with
        /// inResetAutoSaveCountdown set it back to AutoSaveCountdown.
        /// </summary>
        public float _autoSaveCountdown;
        
        public bool _isNewGame;
        public bool _needRespawnEvent;
        public bool _justLoaded;
        public float _justLoadedTime;

        public FileHeader _fileHeader;
        /// <summary>
        /// Holds Time.unscaledTime at the last save, load or new game; Save adds the unscaled time
        /// since this mark to the stored play time.
        /// </summary>
        public float _playTimeMark;

        /// <summary>
        /// While this is false, CountAutoSaveTime does not count down. CheckValidFileName sets it
        /// only when it stores an accepted name.
        /// </summary>
        public bool _allowManualSave;
        public bool _saveResult;

        public event Action onRespawnEvent;
        public event Action onWarpToLandEvent;

        public System.Collections.Generic.List<string> requestPersists = new System.Collections.Generic.List<string>();

        public static DataManager Instance
        {
            get
            {
                return _instance;
            }
        }

        public string SaveFileName
        {
            get
            {
                return _saveFileName;
            }
        }

        public PlayerData PlayerData
        {
            get
            {
                return _playerData;
            }
        }

        public WorldData WorldData
        {
            get
            {
                return _worldData;
            }
        }

        public BossData BossData
        {
            get
            {
                return _bossData;
            }
        }

        public BossData ExtraBossData
        {
            get
            {
                return _extraBossData;
            }
            set
            {
                _extraBossData = value;
            }
        }

        public PrefsData PrefsData
        {
            get
            {
                return _prefsData;
            }
        }

        public float PlayTime
        {
            get
            {
                return _playerData.CountUpPlayTime;
            }
        }

        public float JustLoadedTime
        {
            get
            {
                return _justLoadedTime;
            }
        }

        /// <summary>
        /// Creates the instance only when none exists, and builds fresh data objects only while
        /// _playerData is null, so calling it again keeps the current game's data. Both location
        /// systems are linked to the same player data.
        /// </summary>
        public static DataManager Init()
        {
            if (_instance == null)
                _instance = new DataManager();

            if (_instance._playerData == null)
            {
				_instance._playerData = new PlayerData();
				_instance._worldData = new WorldData();
                _instance._bossData = new BossData();
                _instance._extraBossData = new BossData();
                _instance._prefsData = new PrefsData();
                _instance._autoSaveCountdown = DataManager.AutoSaveCountdown;

                _instance._playerData.LocationSystem.LinkPlayerData(_instance._playerData);
                _instance._prefsData.LocationSystem.LinkPlayerData(_instance._playerData);

                _instance._needRespawnEvent = false;
                _instance._justLoaded = false;
                _instance._justLoadedTime = 0;
                
                _instance._saveFileName = "";
                _instance._allowManualSave = false;

                _instance._fileHeader = new FileHeader();
            }
            
            return _instance;
        }

        // Init as a coroutine: sets up the data, then lets the given number of frames pass.
        public IEnumerator InitEnum(int inFrames)
        {
            // Adopts this object as the instance when none is set, so Init fills it instead of
            // creating another.
            if (_instance == null)
                _instance = this;
            Init();
            for (int i = 0; i < inFrames; i++)
                yield return null;
        }

        /// <summary>
        /// Writes the same format as a save file into memory and returns the bytes; it does not
        /// move the play time mark or change the file name.
        /// </summary>
        public byte[] Save(PlayerData.SaveOption inPlayerSaveOption, bool inResetAutoSaveCountdown = false)
        {
            if (inResetAutoSaveCountdown)
            {
                _autoSaveCountdown = DataManager.AutoSaveCountdown;
            }
            
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            InternalSave(inPlayerSaveOption, ms, bw);
            
            return ms.ToArray();
        }

        public bool AllowManualSave
        {
            get
            {
                return _allowManualSave;
            }
            set
            {
                _allowManualSave = value;
            }
        }

        public bool SaveResult
        {
            get
            {
                return _saveResult;
            }
        }

        /// <summary>
        /// No yield return occurs, so the whole save finishes in the coroutine's first step. Every
        /// failure path sets _saveResult false and stops, and callers read SaveResult afterwards.
        /// </summary>
        public IEnumerator Save(bool inUseCurrentPosition, bool inAutosave, string inOverrideFileName = null)
        {
            PlayerData.SaveOption tempSaveOption = inUseCurrentPosition ? PlayerData.SaveOption.UseCurrentPosition : PlayerData.SaveOption.UseCurrentLocation;

            // Only the world is saved: not the menu, not the empty scene.
            try
            {
                if (GameMain.inst == null ||
                    GameMain.inst.CurrentScene != GameScene.World)
                {
                    _saveResult = false;
                    
                    yield break;
                }
            }
            catch
            {
                _saveResult = false;
                
                yield break;
            }
            
            try
            {
                if (GameMain.ChangingScene)
                {
                    _saveResult = false;
                    
                    yield break;
                }
            }
            catch
            {
                _saveResult = false;
                
                yield break;
            }
            
            if (inUseCurrentPosition)
            {
                try
                {
                    // A dead player whom the scene helper reports as invisible and dead is saved
                    // without a player action. Any exception here leaves the option unchanged.
                    if (Player.Instance != null &&
                        TalneRex.Manager.SceneHelper.Instance != null &&
                        Player.Instance.state != null &&
                        Player.Instance.state.current == PlayerStateType.Dead &&
                        TalneRex.Manager.SceneHelper.Instance.PlayerInvisible &&
                        TalneRex.Manager.SceneHelper.Instance.PlayerDead)
                    {
                        tempSaveOption = PlayerData.SaveOption.SaveWithoutPlayerAction;
                    }
                }
                catch
                {
                }
            }

            // A manual save goes to the chosen file (or the quick save name), an autosave to the game's save file.
            string saveFileName = _saveFileName;
            try
            {
                if (!inAutosave)
                {
                    if (string.IsNullOrEmpty(inOverrideFileName))
                    {
                        _prefsData.LocationSystem.OnManualSave();
                        // When no name is set yet, "Manual Save" also becomes the game's file name
                        // for later saves.
                        if (string.IsNullOrEmpty(saveFileName))
                            saveFileName = _saveFileName = ManualSaveFileName;
                    }
                    else
                    {
                        _prefsData.LocationSystem.OnManualSaveQuickSave();
                        saveFileName = inOverrideFileName;
                    }
                }
                else
                {
                    // An autosave restarts the countdown, so one started outside CountAutoSaveTime
                    // also delays the next.
                    _autoSaveCountdown = DataManager.AutoSaveCountdown;
                    
                    _prefsData.LocationSystem.OnAutoSave();
                }
            }
            catch (Exception e)
            {
                _saveResult = false;
                Debug.LogError(e);
                
                yield break;
            }
            
            // Example: stored play time 100, mark at 50, now 80 gives a play time of 130, and the
            // mark moves to 80 so the next save only adds time after this one.
            _playerData.SetPlayTime(_playerData.CountUpPlayTime + Time.unscaledTime - _playTimeMark);
            _playTimeMark = Time.unscaledTime;
            _playerData.LocationSystem.SetPlayerTransform(_playerData, tempSaveOption);
            _playerData.LocationSystem.LinkPlayerData(_playerData);

            try
            {
                _prefsData.audioAndVisual.Before();
            }
            catch (Exception e)
            {
                _saveResult = false;
                Debug.LogError(e);
                
                yield break;
            }
            
            // This runs before InternalSave, so whatever it changes in the player data goes into
            // the file.
            if (!inUseCurrentPosition)
                TalneRex.Utility.LocationSystem.SetToLastUnlockPosition(_playerData);

            bool haveTexture = false;
            bool haveData = false;
            
            // save to file
            try
            {
                string appLocalFolder = Application.persistentDataPath;
                string saveFile = appLocalFolder + "/" + saveFileName + SaveFileExtension;
                
                // The name is joined to the persistent data folder with the .sav extension, and
                // FileMode.Create overwrites an existing file of that name.
                FileStream fs = new FileStream(saveFile, FileMode.Create);
                BinaryWriter bw = new BinaryWriter(fs);

                InternalSave(tempSaveOption, fs, bw);

                bw.Close();
                fs.Close();

                haveData = true;
            }
            catch (Exception e)
            {
                _saveResult = false;
                Debug.LogError(e);
                
                yield break;
            }

            // create preview
            try
            {
                // The preview step runs only after the file was written, and the replay reference
                // is updated only when the preview succeeded.
                if (haveData)
                {
                    UIManager.Inst.SaveFileMenu.OnGameSaved();
                    haveTexture = true;
                }
            }
            catch (Exception e)
            {
                _saveResult = false;
                Debug.LogError(e);
                
                yield break;
            }

            if (haveTexture)
            {
                _prefsData.UpdateReferenceForReplay(saveFileName);
            }

            // This is set before pruning, so an error while deleting old files reports false even
            // though the new file was written.
            _saveResult = true;

            // remove old save files
            try
            {
                string appLocalFolder = Application.persistentDataPath;
                DirectoryInfo di = new DirectoryInfo(appLocalFolder);
                FileInfo[] files = di.GetFiles("*.sav");
                if (inAutosave)
                    files = (from f in files where f.Name.Contains(AutoSaveAppend) select f).ToArray();

                int limitFiles = ManualSaveFileCount;
                if (inAutosave)
                    limitFiles = AutoSaveFileCount;

                if (files.Length > limitFiles)
                {
                    // Sorted oldest first, so the first Length - limit entries are deleted. Seven
                    // autosaves with limit 5 lose the 2 oldest; 203 files after a manual save lose
                    // the 3 oldest of any kind.
                    files = files.OrderBy(f => f.LastWriteTime).ToArray();
                    
                    if (inAutosave)
                    {
                        for (int i = 0; i < files.Length - limitFiles; ++i)
                        {
                            if (files[i].FullName.Contains(AutoSaveAppend))
                            {
                                File.Delete(files[i].FullName);   
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < files.Length - limitFiles; ++i)
                        {
                            File.Delete(files[i].FullName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _saveResult = false;
                UnityEngine.Debug.LogError(e);
                
                yield break;
            }
        }

        /// <summary>
        /// Writes fields in exactly the order InternalPeekHeader and InternalLoadFileToMemory read
        /// them back. The strings carry BinaryWriter's length prefix, which ReadString consumes.
        /// </summary>
        public void InternalSave(PlayerData.SaveOption inPlayerSaveOption, Stream inStream, BinaryWriter inBW)
        {
            // The header first (versions and places of the parts, counted from its end), then what the header peek reads
            // (difficulty, play time, the preview texture), then the player, world, boss and prefs parts as JSON.
            PlayerSave playerSave = _playerData.Save(inPlayerSaveOption);
            WorldSave worldSave = _worldData.Save();
            PrefsSave prefsSave = _prefsData.Save(true);
            // Runs after the three save objects are built and before they become JSON, so any
            // change it makes to them is written.
            WorldLoader.AddGameState(playerSave, worldSave, prefsSave);
            string player = JsonUtility.ToJson(playerSave);
            string world = JsonUtility.ToJson(worldSave);
            string boss = JsonUtility.ToJson(_bossData.Save());
            string prefs = JsonUtility.ToJson(prefsSave);

            _fileHeader.gameVersion = Application.version;
            _fileHeader.playTime = PlayTime;
            _fileHeader.screenShot = new FilePosition();
            // 4 + 4 + 8 is the size of the difficulty int, the format marker int and the double
            // play time written after the header. So the preview starts 16 bytes past the header
            // end and takes 256 × 144 × 4 = 147,456 bytes.
            _fileHeader.screenShot.Set(FileHeader.ScreenshotVersion, 4 + 4 + 8, 256 * 144 * 4);
            // Each part is placed after the previous one, in the same order the strings are
            // written below.
            _fileHeader.player = _fileHeader.NextPart(_fileHeader.screenShot, PlayerSave.LatestVersion, player);
            _fileHeader.world = _fileHeader.NextPart(_fileHeader.player, WorldSave.LatestVersion, world);
            _fileHeader.boss = _fileHeader.NextPart(_fileHeader.world, BossSave.LatestVersion, boss);
            _fileHeader.prefas = _fileHeader.NextPart(_fileHeader.boss, PrefsSave.LatestVersion, prefs);
            _fileHeader.WriteTo(inBW);

            inBW.Write((int)_playerData.Difficulty);
            // Format marker 1 tells InternalPeekHeader that a double play time follows.
            inBW.Write(1);
            inBW.Write((double)PlayTime);
            Texture2D preview = new Texture2D(256, 144, TextureFormat.ARGB32, false);
            // Reads the bottom-left 256 × 144 pixels of the active render target, which is the
            // screen when none is set.
            preview.ReadPixels(new Rect(0, 0, 256, 144), 0, 0);
            inBW.Write(preview.GetRawTextureData());

            inBW.Write(player);
            inBW.Write(world);
            inBW.Write(boss);
            inBW.Write(prefs);
        }

        public void CountAutoSaveTime()
        {
            // Counts only while time runs at normal speed, the game is not paused, the player is
            // absent or alive, the window has focus, and a manual save name has been accepted.
            if (Time.timeScale.Equals(1) &&
                !GameMain.Paused &&
                (Player.Instance == null || !Player.Instance.IsDead) &&
                Application.isFocused &&
                _allowManualSave)
            {
                _autoSaveCountdown -= Time.deltaTime;
                if (_autoSaveCountdown <= 0)
                {
                    // Adds rather than resets, so any overshoot carries over: -0.02 becomes
                    // 599.98.
                    _autoSaveCountdown += AutoSaveCountdown;

                    GameMain.inst.Save(false, true);
                }
            }
        }

        /// <summary>
        /// Restarts play time at zero with the mark at the current time; the flags set below make
        /// PostNewOrLoadInGame fire the respawn event.
        /// </summary>
        public void NewGame(Difficulty inDifficulty)
        {
            _playTimeMark = Time.unscaledTime;
            
			_playerData.NewGame(inDifficulty);
            _playerData.SetPlayTime(0f);
            _worldData.Clear();
            _bossData.ResetValue();
			
			_extraBossData = null;
            _isNewGame = true;
            _needRespawnEvent = true;
            _justLoaded = false;
            
            _playerData.LocationSystem.LinkPlayerData(_playerData);
            _prefsData.LocationSystem.OnNewGame();
            GameManager.Events.GetEvent(EEvents.NewGame).Call();
        }
        
        public bool LoadFileToMemory(string inFileName, string inFolder, out PlayerSave outPlayerSave, out BossSave outBossSave, out PrefsSave outPrefSave, out WorldSave outWorldSave)
        {
            outPlayerSave = null;
            outBossSave = null;
            outPrefSave = null;
            outWorldSave = null;

            try
            {
                // Any exception, a missing file included, is logged and the method returns false.
                FileStream fs = new FileStream(inFileName, FileMode.Open);
                BinaryReader br = new BinaryReader(fs);

                bool result = InternalLoadFileToMemory(fs, br, out outPlayerSave, out outBossSave, out outPrefSave, out outWorldSave);
            
                try
                {
                    br.Close();
                    fs.Close();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
                
                return result;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

            return false;
        }

        public bool InternalLoadFileToMemory(Stream inStream, BinaryReader inBR, out PlayerSave outPlayerSave, out BossSave outBossSave, out PrefsSave outPrefSave, out WorldSave outWorldSave)
        {
            FileHeader header = new FileHeader();
            header.FromInputStream(inBR);
            // The header's part positions are counted from its end, so this seek from just past
            // the header skips the difficulty, play time and preview to reach the player JSON.
            inStream.Seek(header.player.index, SeekOrigin.Current);
            
            // The four strings follow each other in the order InternalSave wrote them and must be
            // read in that order.
            outPlayerSave = PlayerSave.Load(header.player.version, inBR.ReadString());
            outWorldSave = WorldSave.Load(header.world.version, inBR.ReadString());
            outBossSave = BossSave.Load(header.boss.version, inBR.ReadString());
            outPrefSave = PrefsSave.Load(header.prefas.version, inBR.ReadString());
            // Kept so that LoadMemoryToData, called next for the same file, takes its play time
            // from this header.
            _fileHeader = header;

            // A missing boss part does not fail the load, but the other three parts must parse.
            return outPlayerSave != null && outWorldSave != null && outPrefSave != null;
        }
        
        public bool LoadMemoryToData(PlayerSave inPlayerSave, BossSave inBossSave, PrefsSave inPrefsSave, WorldSave inWorldSave)
        {
            try
            {
                if (inPlayerSave != null)
                {
                    _playerData.Load(inPlayerSave);
                    _playerData.SetPlayTime(_fileHeader.playTime);
                }
                
                if (inPrefsSave != null)
                    _prefsData.Load(inPrefsSave);
                
                if (inWorldSave != null)
                    _worldData.Load(inWorldSave);

                if (inBossSave != null)
                {
                    // A nonzero flag moves the current boss data into ExtraBossData and loads the
                    // saved one into a new object. With flag 0 the saved boss data is ignored and
                    // the current one stays.
                    if (inBossSave.BossFlag != 0)
                    {
                        _extraBossData = _bossData;
                        
                        _bossData = new BossData();
                        _bossData.Load(inBossSave);
                    }
                }

                // These flags make the next PostNewOrLoadInGame fire the respawn event.
                _isNewGame = false;
                _needRespawnEvent = true;
                _justLoaded = true;
                _justLoadedTime = 0;
                _playTimeMark = Time.unscaledTime;
                
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

            return false;
        }

        public void PeekHeader(string inFileName, FileButton inFileButton)
        {
            try
            {
                FileStream fs = new FileStream(inFileName, FileMode.Open);
                BinaryReader br = new BinaryReader(fs);

                InternalPeekHeader(fs, br, out float outPlayTime, out Difficulty outDifficulty, out Texture2D outTexture);
                
                inFileButton.time.SetText(TalneRex.Utility.Constant.FormatTimeInScreen(outPlayTime));
                    

                // Veteran and Expert each get their own color; every other difficulty uses
                // "play-n".
                switch (outDifficulty)
                {
                    case Difficulty.Veteran:
                        inFileButton.image.color = AssetManager.GetColor("play-m");
                        break;
                        
                    case Difficulty.Expert:
                        inFileButton.image.color = AssetManager.GetColor("play-e");
                        break;
                            
                    default:
                        inFileButton.image.color = AssetManager.GetColor("play-n");
                        break;
                }

                inFileButton.image.texture = outTexture;
                    
                br.Close();
                fs.Close();
            }
            catch (Exception e)
            {
                Debug.LogError("There was an error while trying to peek the save file header: ".AddField(inFileName));
                Debug.LogError(e);
            }
        }

        public void InternalPeekHeader(Stream inStream, BinaryReader inBR, out float outPlayTime, out Difficulty outDifficulty, out Texture2D outTexture)
        {
            FileHeader header = new FileHeader();
            header.FromInputStream(inBR);
            long headerEnd = inStream.Position;
            
            // Reads in the order InternalSave wrote: difficulty, format marker, play time, then
            // the preview.
            outDifficulty = (Difficulty) inBR.ReadInt32();

            int num = inBR.ReadInt32();
            // Marker 0 means a float play time and 1 a double; both then seek to header end plus
            // the preview index. Marker 2 has no play time and reads the preview from the current
            // stream position.
            switch (num)
            {
                case 0:
                    outPlayTime = inBR.ReadSingle();
            
                    {
                        long temp = headerEnd;
                        temp += header.screenShot.index;
                        inStream.Seek(temp, SeekOrigin.Begin);
                    }
                    break;
                
                case 1:
                    outPlayTime = (float)inBR.ReadDouble();
            
                    {
                        long temp = headerEnd;
                        temp += header.screenShot.index;
                        inStream.Seek(temp, SeekOrigin.Begin);
                    }
                    break;
                
                case 2:
                    outPlayTime = 0;
                    break;
                
                default:
                    UnityEngine.Debug.Log("peek header play time casting issue. we reach some parts we should have never reach");
                    outPlayTime = 0;
                    break;
            }

            outTexture = new Texture2D(256, 144, TextureFormat.ARGB32, false);
            // Reads 256 × 144 × 4 bytes, four per ARGB32 texel; Apply uploads them so the texture
            // can be shown.
            outTexture.LoadRawTextureData(inBR.ReadBytes(256 * 144 * 4));

            outTexture.Apply();
        }

        public void PostNewOrLoadInGame()
        {
            // Fires only when NewGame or a load set the flag. Since all flags are then cleared, a
            // second call only resets the extra boss data again.
            if (_needRespawnEvent)
                onRespawnEvent?.Invoke();
            _isNewGame = false;
            _needRespawnEvent = false;
            _justLoaded = false;
                
            if (DataManager.Instance.ExtraBossData != null)
            {
                DataManager.Instance.ExtraBossData.ResetValue();
            }
        }
        
        public bool CheckValidFileName(string inName, bool inSaveTheName)
        {
            // Cleared first, so a rejected name, or any check with inSaveTheName false, turns
            // manual saving off until an accepted name is stored.
            _allowManualSave = false;
            
            // check if it can leads to a folder other than persistent data
            if (inName.IndexOf("\\", StringComparison.OrdinalIgnoreCase) > -1 ||
                inName.IndexOf("/", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return false;
            }
            
            // if name is too long
            if (inName.Length > 32)
            {
                return false;
            }
            
            // anything that contains auto save warning
            if (inName.Contains(AutoSaveAppend))
            {
                return false;
            }
            
            // even they can not make empty name but just in case
            if (inName.Equals(""))
            {
                return false;
            }
            
            // Only an accepted name with inSaveTheName set becomes the file name: "Castle" is
            // stored, while "a/b" and "My_Autosave" are rejected earlier.
            if (inSaveTheName)
            {
                _saveFileName = inName;
                _allowManualSave = true;
            }
            
            return true;
        }
        
        public FileInfo[] GetSaveFiles(bool inSort, bool inIncludeAutosave)
        {
            string appLocalFolder = Application.persistentDataPath;
            DirectoryInfo di = new DirectoryInfo(appLocalFolder);
            FileInfo[] files = di.GetFiles("*.sav");
                    
            // Names containing "_Autosave" are dropped unless asked for.
            if (!inIncludeAutosave)
                files = (from f in files where !f.Name.Contains(AutoSaveAppend) select f).ToArray();

            if (inSort)
            {
                // Sorted newest first, the opposite of the pruning order in Save.
                files = files.OrderByDescending(f => f.LastWriteTime).ToArray();
            }
            
            return files;
        }

        // A spawn placement joins the sector it stands in, see SectorData.AddSpawnPlacementController.
        public void AddSpawnPlacement(SpawnPlacementController inNew, out SectorData outSectorData)
        {
            outSectorData = inNew._sectorData;
            if (outSectorData != null)
                outSectorData.AddSpawnPlacementController(inNew, _worldData.SpawnEventID);
        }

        /// <summary>
        /// Removes the controller from the sector it recorded, and does nothing when it has none.
        /// </summary>
        public void RemoveSpawnPlacement(SpawnPlacementController inNew)
        {
            if (inNew._sectorData != null)
                inNew._sectorData.RemoveSpawnPlacementController(inNew);
        }

        public void Reset()
        {
            // Restores the "Manual Save" file name and clears the new-game, respawn and
            // just-loaded flags; the data objects themselves are kept.
            _saveFileName = ManualSaveFileName;
            _isNewGame = false;
            _needRespawnEvent = false;
            _justLoaded = false;
        }
    }
}

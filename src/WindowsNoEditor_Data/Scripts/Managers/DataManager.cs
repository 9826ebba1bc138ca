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
    public class DataManager
    {
        public const string NoLinkClass = "None";
        public const string LinkBossData = "BossData";
        public const string LinkWorldData = "WorldData";
        public const string LinkPrefsData = "PrefsData";
        
        public const string AutoSaveAppend = "_Autosave";
        public const string AutoSaveFileName = "Auto Save";
        public const string ManualSaveFileName = "Manual Save";
        
        public const int AutoSaveFileCount = 5;
        public const int ManualSaveFileCount = 200;
        public const float AutoSaveCountdown = 10 * 60;
        public const string SaveFileExtension = ".sav";
        
        public static DataManager _instance;
        public string _saveFileName;
        public PlayerData _playerData;
        public WorldData _worldData;
        public BossData _bossData;
        public BossData _extraBossData;
        public PrefsData _prefsData;
        public float _autoSaveCountdown;
        
        public bool _isNewGame;
        public bool _needRespawnEvent;
        public bool _justLoaded;
        public float _justLoadedTime;

        public FileHeader _fileHeader;

        public bool _allowManualSave;
        public bool _saveResult;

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

        public static DataManager Init()
        {
            if (_instance == null)
            {
                _instance = new DataManager();
                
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

        public byte[] Save(PlayerData.SaveOption inPlayerSaveOption, bool inResetAutoSaveCountdown = false)
        {
            if (inResetAutoSaveCountdown)
            {
                _autoSaveCountdown = DataManager.AutoSaveCountdown;
            }
            
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            _playerData.Save(bw);
            _worldData.Save(bw);
            _bossData.Save(bw);
            _prefsData.Save(bw);
            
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

        public IEnumerator Save(bool inUseCurrentPosition, bool inAutosave, string inOverrideFileName = null)
        {
            PlayerData.SaveOption tempSaveOption = PlayerData.SaveOption.SaveAllGameState;

            try
            {
                if (insta.currentSceneFlag == null ||
                    insta.currentSceneFlag.Equals(insta.startSceneFlag))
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
                if (insta.isRespawning)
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
                    if (StatePlayer.Instance != null &&
                        TalneRex.Manager.SceneHelper.Instance != null &&
                        StatePlayer.Instance.currentState != null &&
                        StatePlayer.Instance.currentState.isEndPlayerAction &&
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

            try
            {
                if (!inAutosave)
                {
                    if (string.IsNullOrEmpty(inOverrideFileName))
                    {
                        _prefsData.LocationSystem.OnManualSave();
                    }
                    else
                    {
                        _prefsData.LocationSystem.OnManualSaveQuickSave();
                    }
                }
                else
                {
                    if (insta.assetBundleLoaderHelper.State != null)
                    {
                        _autoSaveCountdown = DataManager.AutoSaveCountdown;
                    }
                    
                    _prefsData.LocationSystem.OnAutoSave();
                }
            }
            catch (Exception e)
            {
                _saveResult = false;
                Debug.LogError(e);
                
                yield break;
            }
            
            _playerData.SetPlayTime(insta.countUpPlayTime);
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
            
            if (!inUseCurrentPosition)
                TalneRex.Utility.LocationSystem.SetToLastUnlockPosition(_playerData);

            bool haveTexture = false;
            bool haveData = false;
            
            // save to file
            try
            {
                string appLocalFolder = Application.persistentDataPath;
                string saveFile = appLocalFolder + "/" + _saveFileName + ".sav";
                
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
                if (haveData)
                {
                    MainCanvas.Instance.saveLoadCanvas.SaveFileTextureAvailable();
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
                _prefsData.UpdateReferenceForReplay(_saveFileName);
            }

            _saveResult = true;

            // remove old save files
            try
            {
                string appLocalFolder = Application.persistentDataPath;
                DirectoryInfo di = new DirectoryInfo(appLocalFolder);
                FileInfo[] files = di.GetFiles("*.sav");

                int limitFiles = ManualSaveFileCount;
                if (inAutosave)
                    limitFiles = AutoSaveFileCount;

                if (files.Length > limitFiles)
                {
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

        public void InternalSave(PlayerData.SaveOption inPlayerSaveOption, Stream inStream, BinaryWriter inBW)
        {
            _fileHeader.WriteTo(inBW);
            
            _playerData.Save(inBW);
            _worldData.Save(inBW);
            _bossData.Save(inBW);
            _prefsData.Save(inBW);
        }

        public void CountAutoSaveTime()
        {
            if (Time.timeScale.Equals(1) &&
                StatePlayer.Instance.currentState == null &&
                !insta.cardGameOpen &&
                !insta.challengeStarted &&
                !insta.player.isDying &&
                Application.isFocused &&
                _allowManualSave)
            {
                _autoSaveCountdown -= Time.deltaTime;
                if (_autoSaveCountdown <= 0)
                {
                    _autoSaveCountdown += AutoSaveCountdown;

                    MainCanvas.Instance.StartModal();
                    insta.StartCoroutine(Save(false, true));
                    insta.StartCoroutine(TalneRex.Utility.Constant.WaitForFrames(120, MainCanvas.Instance.EndModal));
                }
            }
        }

        public void NewGame(Difficulty inDifficulty)
        {
            _saveFileName = TalneRex.Utility.Constant.SaveFileDefaultName;
            
			_playerData.NewGame(inDifficulty);
            _worldData.NewGame(inDifficulty);
            _bossData.NewGame(inDifficulty);
			
			_extraBossData = null;
            _isNewGame = true;
            _needRespawnEvent = true;
            _justLoaded = false;
            
            _playerData.LocationSystem.LinkPlayerData(_playerData);
            _prefsData.LocationSystem.OnNewGame();
        }
        
        public bool LoadFileToMemory(string inFileName, string inFolder, out PlayerSave outPlayerSave, out BossSave outBossSave, out PrefsSave outPrefSave, out WorldSave outWorldSave)
        {
            outPlayerSave = null;
            outBossSave = null;
            outPrefSave = null;
            outWorldSave = null;

            try
            {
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
                
                return true;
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
            
            outPlayerSave = new PlayerSave(inBR);
            outWorldSave = new WorldSave(inBR);
            outBossSave = new BossSave(inBR);
            outPrefSave = new PrefsSave(inBR);

            return true;
        }
        
        public bool LoadMemoryToData(PlayerSave inPlayerSave, BossSave inBossSave, PrefsSave inPrefsSave, WorldSave inWorldSave)
        {
            try
            {
                if (inPlayerSave != null)
                    _playerData.FromSave(inPlayerSave);
                
                if (inPrefsSave != null)
                    _prefsData.FromSave(inPrefsSave);
                
                if (inWorldSave != null)
                    _worldData.FromSave(inWorldSave);

                if (inBossSave != null)
                {
                    if (inBossSave.BossFlag != 0)
                    {
                        _extraBossData = _bossData;
                        
                        _bossData = new BossData();
                        _bossData.FromSave(inBossSave);
                    }
                }

                _isNewGame = false;
                _needRespawnEvent = true;
                _justLoaded = true;
                _justLoadedTime = 0;
                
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
            
            outDifficulty = (Difficulty) inBR.ReadInt32();

            int num = inBR.ReadInt32();
            switch (num)
            {
                case 0:
                    outPlayTime = (float)inBR.ReadSingle();
            
                    {
                        int temp = 4 + 2 + 2;
                        temp += 364 + 4 * 2 + 4 + 8;
                        inStream.Seek(temp, SeekOrigin.Begin);
                    }
                    break;
                
                case 1:
                    outPlayTime = (float)inBR.ReadDouble();
            
                    {
                        int temp = 4 + 2 + 2;
                        temp += 364 + 4 * 2 + 4 + 8;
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
            outTexture.LoadRawTextureData(inBR.ReadBytes(256 * 144 * 4));

            outTexture.Apply();
        }

        public void PostNewOrLoadInGame()
        {
            _isNewGame = false;
            _needRespawnEvent = false;
            _justLoaded = false;
                
            if (DataManager.Instance.ExtraBossData != null)
            {
                DataManager.Instance.ExtraBossData.DestroyRecordedData();
            }
        }
        
        public bool CheckValidFileName(string inName, bool inSaveTheName)
        {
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
                    
            if (!inIncludeAutosave)
                files = (from f in files where !f.Name.Contains(AutoSaveAppend) select f).ToArray();

            if (inSort)
            {
                files = files.OrderByDescending(f => f.LastWriteTime).ToArray();
            }
            
            return files;
        }

        public void Reset()
        {
            _saveFileName = TalneRex.Utility.Constant.SaveFileDefaultName;
            _isNewGame = false;
            _needRespawnEvent = false;
            _justLoaded = false;
        }
    }
}

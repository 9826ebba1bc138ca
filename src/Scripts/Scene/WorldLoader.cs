using System;
using System.IO;
using TalneRex;
using TalneRex.Data;
using TalneRex.Manager;
using TalneRex.World;
using UnityEngine;

// Writes the game's save file: the player's position, the world state and the volume levels, as GameMain.Load reads them back.
public static class WorldLoader
{
    [Serializable]
    public class SaveFile
    {
        public PlayerSave player;
        public WorldSave world;
        public PrefsSave prefs;
    }

    public static string SavePath(bool inAutosave, string inOverrideFileName = null)
    {
        string name = string.IsNullOrEmpty(inOverrideFileName) ? (inAutosave ? DataManager.AutoSaveFileName : DataManager.ManualSaveFileName) : inOverrideFileName;
        return Path.Combine(Application.persistentDataPath, name + DataManager.SaveFileExtension);
    }

    public static void Save(Vector3 inPosition, bool inAutosave, string inOverrideFileName, bool inLog)
    {
        WorldHookCounter counter = SingletonManager.Get<WorldHookCounter>();
        SaveFile file = new SaveFile
        {
            player = new PlayerSave { position = inPosition },
            world = new WorldSave
            {
                version = GameMain.inst != null ? GameMain.inst.m_GameVersion : null,
                loadedMusic = true,
                loadedSFX = true,
                playerExtraData = new PlayerExtraData
                {
                    playState = new PlayState { hooksRemaining = counter.hooksRemaining, effectsRemaining = counter.effectsRemaining, currentEffect = counter.currentEffect },
                    quickTeleports = IdState.From(QuickTeleportSpot._activeSpots),
                    hookedObjects = IdState.From(Hookable._hooked)
                }
            },
            prefs = new PrefsSave { musicLevel = GameMain._musicVolumeLevel, sfxLevel = GameMain._sfxVolumeLevel }
        };
        string path = SavePath(inAutosave, inOverrideFileName);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonUtility.ToJson(file));
        if (inLog)
            Debug.Log($"Saved {path}");
    }
}

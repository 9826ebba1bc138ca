using System.Collections;
using System.IO;
using TalneRex;
using TalneRex.Data;
using TalneRex.Manager;
using TalneRex.World;
using UnityEngine;

// Saves the game through the data manager, with the player's position, the world state and the volume levels that GameMain.Load reads back.
public static class WorldLoader
{
    public static string SavePath(bool inAutosave, string inOverrideFileName = null)
    {
        string name = string.IsNullOrEmpty(inOverrideFileName) ? (inAutosave ? DataManager.AutoSaveFileName : DataManager.ManualSaveFileName) : inOverrideFileName;
        return Path.Combine(Application.persistentDataPath, name + DataManager.SaveFileExtension);
    }

    // Where the player stood when the save was asked for; the data manager's save puts it in the player part.
    public static Vector3 _savePosition;

    // Saves through the data manager, into the file that the save menu lists and loads back.
    public static void Save(Vector3 inPosition, bool inAutosave, string inOverrideFileName, bool inLog)
    {
        DataManager data = DataManager.Init();
        _savePosition = inPosition;
        IEnumerator save = data.Save(inPosition != Vector3.zero, inAutosave, inOverrideFileName);
        while (save.MoveNext()) { }
        if (inLog)
            Debug.Log(data.SaveResult ? $"Saved {data.SaveFileName}" : "Not saved");
    }

    // The game's own state that GameMain.Load reads back: the version, the play state, the volume levels and the player's position.
    public static void AddGameState(PlayerSave ioPlayer, WorldSave ioWorld, PrefsSave ioPrefs)
    {
        WorldHookCounter counter = SingletonManager.Get<WorldHookCounter>();
        if (_savePosition != Vector3.zero)
            ioPlayer.position = _savePosition;
        ioWorld.version = GameMain.inst != null ? GameMain.inst.m_GameVersion : null;
        ioWorld.loadedMusic = true;
        ioWorld.loadedSFX = true;
        ioWorld.playerExtraData = new PlayerExtraData
        {
            playState = new PlayState { hooksRemaining = counter.hooksRemaining, effectsRemaining = counter.effectsRemaining, currentEffect = counter.currentEffect },
            quickTeleports = IdState.From(QuickTeleportSpot._activeSpots),
            hookedObjects = IdState.From(Hookable._hooked)
        };
        ioPrefs.musicLevel = GameMain._musicVolumeLevel;
        ioPrefs.sfxLevel = GameMain._sfxVolumeLevel;
    }
}

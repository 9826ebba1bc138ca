using UnityEngine;
using UnityEngine.SceneManagement;

// Caves load beside the world: what data the load brings, and the cave scene going in and out.
public partial class ApplicationManager
{
    public bool LoadDataForCaveScene;
    public bool LoadDataForInGameDynamic;
    public bool LoadDataForInGameStatic;
    public string _caveScene;
    public string _exitLocation;

    public void LoadSceneIn(string inSceneName)
    {
        _caveScene = inSceneName;
        SceneManager.LoadSceneAsync(inSceneName, LoadSceneMode.Additive);
    }

    // Unload the cave and come back out at inLocationName.
    public void LoadSceneOut(string inLocationName)
    {
        _exitLocation = inLocationName;
        if (!string.IsNullOrEmpty(_caveScene) && SceneManager.GetSceneByName(_caveScene).isLoaded)
            SceneManager.UnloadSceneAsync(_caveScene);
        _caveScene = null;
    }
}

/*
 * Brings up the front-end menu once the splash screen has come and gone. Awake caches GameMain and
 * its UIManager, which both EnterMode's coroutine and ExitMode use, so Awake has to run before
 * either of them. EnterMode waits for the splash screen to appear and then disappear, marks the UI
 * as in the main menu, opens the EULA or the main menu, and after a real-time delay starts the
 * menu music. ExitMode clears that flag and closes the main menu.
 */
using UnityEngine;
using System.Collections;
using TalneRex.Manager;
using TalneRex.Utility;
using System.Collections.Generic;
using TalneRex.Data;
using UnityEngine.EventSystems;
using UnityEngine.AI;
using UnityEngine.Rendering;
using TalneRex;

public class MenuMode : GameMode
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void EnterMode() {
        StartCoroutine(WaitToPlayMenuMusic());
    }
    
    public float waitToPlayMusicTime = 1f;
    public MusicManager.MusicClip menuMusic = MusicManager.MusicClip.MenuLoop;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator WaitToPlayMenuMusic() {
        // The first loop waits until the splash screen exists and is active; without it, the
        // second loop could end at once, before the splash was ever shown.
        while (_uiManager == null || _uiManager.SplashScreen == null || _uiManager._splashScreen.isActiveAndEnabled == false){
            yield return new WaitForEndOfFrame();
        }

        while (_uiManager != null && _uiManager.SplashScreen != null && _uiManager._splashScreen.gameObject.activeInHierarchy){
            yield return new WaitForEndOfFrame();
        }

        _uiManager._inMainMenu = true;
        StartMenu();

        // Real-time wait, so the delay still passes when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(waitToPlayMusicTime);

        MusicManager.Inst.PlayClip(menuMusic);
    }
    
    public Camera mainCamera;
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnSceneLoaded(GameScene inJustLoaded) {
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ExitMode() {
        _uiManager._inMainMenu = false;
        _uiManager.MainMenu.Close();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake() {
        _gameMain = GameMain.inst;
        _uiManager = _gameMain._uiManager;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDestroy() {
    }

    public UIManager _uiManager;
    public GameMain _gameMain;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void StartMenu() {
        // The EULA comes first until it has been accepted; accepting it opens the main menu.
        IntroLogic intro = _uiManager.GetComponentInChildren<IntroLogic>(true);
        // Any stored value other than 1, including the default 0 when the key is missing, shows
        // the EULA.
        if (PlayerPrefs.GetInt(IntroLogic.prefsEULAAccepted, 0) != 1)
            intro.Open();
        else
            _uiManager.MainMenu.Open();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void StartOptions() {
    }
}

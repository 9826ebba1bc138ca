/*
 * Runs the pause window. On each opening it shows the manual save button only when the race was
 * not lost and no boss or taxman sequence is active. Its buttons save, load, resume, quit or
 * switch the UIManager to other windows. Back saves while the save button is visible and otherwise
 * resumes, and Resume unpauses through GameMain when the game is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using TalneRex.UI;
using TalneRex.Controllers;
using UnityEngine.EventSystems;
using TalneRex;
using InControl;

public class PauseMenu : UIWindow {
    public MultiImageButton manualSave;
    public MultiImageButton exitEchoMode;
    public MultiImageButton loadGame;
    public MultiImageButton giveFeedback;
    public MultiImageButton statPage;
    public MultiImageButton photoMode;

    public float _pauseTimeOutTime;

    /// <summary>
    /// Saving is blocked while the boss name panel is showing, or while the taxman gameplay window
    /// is current or active. A missing GameGUI or UIManager skips the matching check.
    /// </summary>
    public bool InGoodStateForSave() {
        if (GameGUI.Instance != null && GameGUI.Instance.bossNameText.transform.parent != null && GameGUI.Instance.bossNameText.transform.parent.gameObject.activeInHierarchy)
            return false;
        if (UIManager.instance != null && UIManager.instance.currentWindow == UIManager.instance.taxmanGameplayWindow)
            return false;
        if (UIManager.instance != null && UIManager.instance.taxmanGameplayWindow.gameObject.activeInHierarchy)
            return false;
        return true;
    }

    public override void OnDisable () {
        base.OnDisable ();
    }

    /// <summary>
    /// Coroutine that sets interactable after _pauseTimeOutTime unscaled seconds, so it still
    /// completes while timeScale is 0.
    /// </summary>
    public IEnumerator DelayInteractable (bool inInteractable) {
        yield return new WaitForSecondsRealtime (_pauseTimeOutTime);

        interactable = inInteractable;
    }

    public override void OnEnable () {
        
        base.OnEnable ();
        // The button is re-enabled on every opening because an earlier opening may have hidden it.
        manualSave.gameObject.SetActive (true);
        manualSave.enabled = true;
        manualSave.interactable = true;
        if (TPCamera.ThirdPersonCamera.instance.lostTheRace) {
            manualSave.interactable = false;
            manualSave.enabled = false;
            manualSave.gameObject.SetActive (false);
        }
        //if the player is not in a good state for manual save, disable the save button
        if (!InGoodStateForSave()) {
            manualSave.interactable = false;
            manualSave.enabled = false;
            manualSave.gameObject.SetActive(false);
        }

    }

    public void ManualSave() {
        GameManager.Instance.ManualSave();
        UIManager.instance.SwitchWindow(UIManager.instance.titleWindow);
    }

    /// <summary>
    /// When enemies block a full heal in that game mode, loading restarts from the Boot scene with
    /// the loading flag set. Otherwise a lonely limbo sets the die rotation, and any other case
    /// opens the save file menu.
    /// </summary>
    public void LoadGame() {
        if (GameManager.Instance.enemiesBlockFullHeal && Main.IsJokerGame()) {
            TalneRex.Data.GlobalManager.isLoadingGame = true;

            inTransition = true;
            SceneManager.LoadScene ("Boot");
        } else {
            if (GameManager.Instance.limboType == GameManager.LimboType.Lonely) {
                LimboMotionDetector.Instance.SetDieRotation ();
            } else {
                UIManager.instance.SwitchWindow (UIManager.instance.SaveFileMenu);
            }
        }
    }

    public void Help () {
        TypeheadFeedbackLink.OpenHelpScriptPreferred();
    }

    public void GiveFeedback() {
        UIManager.instance.SwitchWindow(UIManager.instance.FeedbackMenu);
    }

    public void StatPage () {
        UIManager.instance.SwitchWindow (UIManager.instance.StatPageMenu);
    }

    public void StartPhotoMode () {
        UIManager.instance.SwitchWindow (UIManager.instance.PhotoModeMenu);
    }

    public void Settings() {
        UIManager.instance.SwitchWindow(UIManager.instance.SettingsMenu);
    }

    public void QuitToMainMenu(){
        // Resets timeScale to 1 before returning to the main menu, and destroys the first object
        // tagged Kaiju if one exists.
        Time.timeScale = 1;
        if (GameObject.FindGameObjectWithTag ("Kaiju") != null)
            Destroy (GameObject.FindGameObjectWithTag ("Kaiju"));
        GameManager.Instance.ReturnToMainMenu ();
    }
    public void QuitDemo () {
        Main.sPlayerAvatar.StartDemoExitFromPauseMenu ();
    }

    public void LoadMenuScene()
    {
        UIManager.instance.SwitchWindow(UIManager.instance.MainMenu);
    }

    /// <summary>
    /// Ends echo mode using the respawn save, the current scene, and the avatar's and bike's
    /// positions and facings. Outside echo mode, an active dialog ride state that has a next state
    /// is advanced to it. In every case the frame delta is reset and the pause window is shown
    /// again.
    /// </summary>
    public void ExitEchoMode () {
        PlayerAvatar avatar = Main.sPlayerAvatar;
        if (avatar == null)
        {
            return;
        }
        if (TalneRex.ScenarioToggle.scenarioState == TalneRex.ScenarioToggle.ScenarioState.EchoMode) {
            PersistentGame.EndEchoMode (GameManager.state.GetRespawnSave (), GameManager.Instance.currentWorldScene, avatar.transform.position, avatar.transform.forward, avatar.bike.transform.position, avatar.bike.transform.forward);
        }
        else if (avatar.stateActive == avatar.rideStateOld && avatar.rideStateOld is DialogStateGeneric && (avatar.rideStateOld as DialogStateGeneric).nextState != null)
        {
            avatar.ForceStateChange((avatar.rideStateOld as DialogStateGeneric).nextState);
        }
        GameManager.Instance.frameDelta = 1;
        UIManager.instance.SwitchWindow (UIManager.instance.PauseMenu);
    }

    // Resuming unpauses the game; GameMain closes the open menus.
    public void Resume () {
        if (GameMain.Paused)
            GameMain.Inst.Pause (false);
        else
            Close (false, true);
    }

    /// <summary>
    /// While the save button is active and enabled, Back saves instead of closing; otherwise it
    /// resumes.
    /// </summary>
    public override void Back () {
        if (manualSave.isActiveAndEnabled)
            GameManager.Instance.ManualSave ();
        else {
            Resume ();
        }
    }
}

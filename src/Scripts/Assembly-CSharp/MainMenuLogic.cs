/*
 * Main menu window that steps the player through three groups: the main buttons, the name entry
 * and the difficulty choice, with ShowGroup keeping exactly one active. Opening resets to the
 * buttons and fades the logo in. A valid name moves on to the difficulty group. Confirming maps
 * the toggles to Veteran or Expert and starts a coroutine on GameMain, which closes this window,
 * waits its fade-out time and starts the new game. Cancel input walks back one group; the other
 * buttons open the settings, credits or save-file windows, or quit.
 */
using TalneRex.Data;
using TalneRex.UI;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using TalneRex.Manager;
using System.Collections.Generic;

public class MainMenuLogic : UIWindow
{
    public GameObject menuGroup;
    public GameObject nameGroup;
    public InputField nameInput;
    public GameObject difficultyGroup;

    public float boostSurvivalOffAlpha;

    public Image logo;


    public Toggle easyToggle;
    public Toggle normalToggle;
    public Toggle hardToggle;
    public Toggle legendaryToggle;
    public Toggle brutalToggle;
    public Toggle survivalToggle;
    public Toggle boostToggle;
    public Toggle storyToggle;

    public GameObject easyDifficultyDescription;
    public GameObject normalDifficultyDescription;
    public GameObject hardDifficultyDescription;
    public GameObject legendaryDifficultyDescription;
    public GameObject brutalDifficultyDescription;
    public GameObject boostDescription;
    public GameObject survivalDescription;
    public GameObject storyDescription;

    public Color greyedOut;
    public Color normalColor;

    public GameObject normalGameDemoGO;
    public GameObject advancedGameDemoGO;
    public GameObject settingsDemoGO;
    public GameObject newGameGO;
    public GameObject loadGameGO;
    public GameObject creditsGO;
    public GameObject settingsGO;
    public GameObject quitGameGO;

    public VerticalLayoutGroup verticalLayoutGroup;

    /// <summary>
    /// Killed on each Open, so reopening restarts the logo fade instead of stacking tweens.
    /// </summary>
    public Tweener _logoTweener;

    public override void Open()
    {
        base.Open();
        ShowGroup(menuGroup);
        if (logo != null)
        {
            if (_logoTweener != null)
                _logoTweener.Kill();
            // Alpha is forced to 0, keeping the logo's RGB, so the fade always starts from
            // invisible.
            logo.color = new Color(logo.color.r, logo.color.g, logo.color.b, 0f);
            // Runs for the UI manager's window fade-in time and falls back to 0 when there is no
            // UIManager.
            _logoTweener = DOTween.To(() => logo.color.a, a => logo.color = new Color(logo.color.r, logo.color.g, logo.color.b, a), 1f, UIManager.Inst != null ? UIManager.Inst.UIWindowFadeInTime : 0f).SetUpdate(true);
        }
    }

    // Shows one of the menu's groups: the main buttons, the name entry or the difficulty choice.
    public void ShowGroup(GameObject inGroup)
    {
        menuGroup.SetActive(inGroup == menuGroup);
        nameGroup.SetActive(inGroup == nameGroup);
        difficultyGroup.SetActive(inGroup == difficultyGroup);
    }

    public void Settings()
    {
        UIManager.Inst.SettingsMenu.Open();
    }

    public void Credits()
    {
        UIManager.Inst.CreditsMenu.Open();
    }

    public void StartNormalDemoGame()
    {
        // The coroutine runs on GameMain, so it doesn't depend on this window staying active after
        // Close.
        GameMain.Inst.StartCoroutine(WaitForNewGame(Difficulty.Veteran));
    }

    public void StartAdvancedDemoGame()
    {
        GameMain.Inst.StartCoroutine(WaitForNewGame(Difficulty.Expert));
    }

    public void NewGame()
    {
        ShowGroup(nameGroup);
        if (nameInput != null)
            nameInput.Select();
    }

    public void EnterName()
    {
        // A blank or whitespace name, or one DataManager rejects as a file name, keeps the player
        // here; with no nameInput the check is skipped.
        if (nameInput != null && (string.IsNullOrWhiteSpace(nameInput.text) || !DataManager.Instance.CheckValidFileName(nameInput.text, true)))
            return;
        ShowGroup(difficultyGroup);
        // Normal is preselected when none of the five difficulty toggles is on; OnDifficultyChange
        // then syncs the descriptions to the toggles.
        if (normalToggle != null && !AnyDifficultyOn())
            normalToggle.isOn = true;
        OnDifficultyChange(true);
    }

    public void CancelName()
    {
        ShowGroup(menuGroup);
    }

    // Each difficulty's description shows while its toggle is on.
    public void OnDifficultyChange(bool inOn)
    {
        SetDescription(easyDifficultyDescription, easyToggle);
        SetDescription(normalDifficultyDescription, normalToggle);
        SetDescription(hardDifficultyDescription, hardToggle);
        SetDescription(legendaryDifficultyDescription, legendaryToggle);
        SetDescription(brutalDifficultyDescription, brutalToggle);
        SetDescription(storyDescription, storyToggle);
    }

    // Survival and boost exclude each other: the one that is off while the other is on shows faded.
    public void OnSurvivalChange(bool inOn)
    {
        // When a toggle turns on and both are on, boost is the one switched off.
        if (inOn && survivalToggle != null && boostToggle != null && survivalToggle.isOn && boostToggle.isOn)
            boostToggle.isOn = false;
        SetDescription(survivalDescription, survivalToggle);
        SetDescription(boostDescription, boostToggle);
        // Each toggle fades when the other is on: with survival on, boost turns the greyed-out
        // colour with boostSurvivalOffAlpha as its alpha.
        FadeToggle(boostToggle, survivalToggle != null && survivalToggle.isOn);
        FadeToggle(survivalToggle, boostToggle != null && boostToggle.isOn);
    }

    public void SetDescription(GameObject inDescription, Toggle inToggle)
    {
        if (inDescription != null)
            inDescription.SetActive(inToggle != null && inToggle.isOn);
    }

    public void FadeToggle(Toggle inToggle, bool inFaded)
    {
        if (inToggle != null && inToggle.targetGraphic != null)
            inToggle.targetGraphic.color = inFaded ? new Color(greyedOut.r, greyedOut.g, greyedOut.b, boostSurvivalOffAlpha) : normalColor;
    }

    public bool AnyDifficultyOn()
    {
        // Story, survival and boost are left out; only these five count as a chosen difficulty.
        foreach (Toggle toggle in new[] { easyToggle, normalToggle, hardToggle, legendaryToggle, brutalToggle })
            if (toggle != null && toggle.isOn)
                return true;
        return false;
    }

    // Hard, legendary and brutal are the expert game; easy and normal the veteran one.
    public Difficulty ChosenDifficulty()
    {
        // Any of these three on gives Expert; otherwise, for example with only easy or story on,
        // the result is Veteran.
        foreach (Toggle toggle in new[] { hardToggle, legendaryToggle, brutalToggle })
            if (toggle != null && toggle.isOn)
                return Difficulty.Expert;
        return Difficulty.Veteran;
    }

    public void SelectDifficulty()
    {
        GameMain.Inst.StartCoroutine(WaitForNewGame(ChosenDifficulty()));
    }

    public IEnumerator WaitForNewGame(Difficulty inDifficulty)
    {
        Close(false, true);
        // A realtime wait, so a time scale of 0 doesn't stall the close fade; fadeOutTime is
        // inherited from UIWindow.
        yield return new WaitForSecondsRealtime(fadeOutTime);
        GameMain.Inst.NewGame(inDifficulty);
    }

    public void BackDifficulty()
    {
        ShowGroup(nameGroup);
    }

    public void LoadGame()
    {
        UIManager.Inst.SaveFileMenu.OpenMenu(true);
    }


    public override void Focus()
    {
        base.Focus();
    }

    // Cancel steps back from the difficulty choice to the name, and from the name to the main buttons.
    public override bool ProcessInput(Controls inControl)
    {
        if (!inControl.UIAction.Cancel.WasPressed)
            return false;
        // Checked from the deepest group back; cancel on the main buttons returns false and leaves
        // the input unhandled.
        if (difficultyGroup.activeSelf)
            BackDifficulty();
        else if (nameGroup.activeSelf)
            CancelName();
        else
            return false;
        return true;
    }

    public void Quit()
    {
        GameMain.Inst.QuitGame();
    }
}

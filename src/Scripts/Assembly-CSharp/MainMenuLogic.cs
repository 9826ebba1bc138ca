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

    public Tweener _logoTweener;

    public override void Open()
    {
        base.Open();
        menuGroup.SetActive(true);
        nameGroup.SetActive(false);
        difficultyGroup.SetActive(false);
    }

    public void Settings()
    {
      
    }

    public void Credits()
    {
      
    }

    public void StartNormalDemoGame()
    {
       
    }

    public void StartAdvancedDemoGame()
    {
  
    }

    public void NewGame()
    {
        menuGroup.SetActive(false);
        difficultyGroup.SetActive(true);
    }

    public void EnterName()
    {
     
    }

    public void CancelName()
    {
     
    }

    public void OnDifficultyChange(bool inOn)
    {
      
    }

    public void OnSurvivalChange(bool inOn)
    {
     
    }

    public void SelectDifficulty()
    {
        Difficulty difficulty = hardToggle.isOn || legendaryToggle.isOn || brutalToggle.isOn ? Difficulty.Expert : Difficulty.Veteran;
        StartCoroutine(WaitForNewGame(difficulty));
    }

    public IEnumerator WaitForNewGame(Difficulty inDifficulty)
    {
        // Let the click's frame end before the scene changes.
        yield return new WaitForEndOfFrame();
        GameMain.inst.NewGame(inDifficulty);
    }

    public void BackDifficulty()
    {
        difficultyGroup.SetActive(false);
        menuGroup.SetActive(true);
    }

    public void LoadGame()
    {
       
    }


    public override void Focus()
    {
    }

    public override bool ProcessInput(Controls inControl)
    {
    
        return default(bool);
    }

    public void Quit()
    {
        GameMain.inst.QuitGame();
    }
}

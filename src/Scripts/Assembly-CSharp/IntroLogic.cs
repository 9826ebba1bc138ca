using UnityEngine;
using TalneRex.UI;
using InControl;
using TalneRex.Manager;
using UnityEngine.UI;

public class IntroLogic : UIWindow
{
    public Button acceptButton;
    public const string prefsEULAAccepted = "EULA_Accepted";

    // The EULA can be accepted once it has been scrolled to its end.
    public override void Awake()
    {
        base.Awake();
        if (acceptButton != null)
            acceptButton.interactable = PlayerPrefs.GetInt(prefsEULAAccepted, 0) == 1;
    }

    public void EULAScrollChange(Vector2 inScrollValue)
    {
        if (inScrollValue.y <= 0.01f && acceptButton != null)
            acceptButton.interactable = true;
    }

    public void Continue()
    {
        PlayerPrefs.SetInt(prefsEULAAccepted, 1);
        PlayerPrefs.Save();
        Close(false, true);
        if (UIManager.Inst != null && UIManager.Inst.MainMenu != null)
            UIManager.Inst.MainMenu.Open();
    }

    // Not accepting the EULA quits the game.
    public void Cancel()
    {
        GameMain.Inst.QuitGame();
    }
}

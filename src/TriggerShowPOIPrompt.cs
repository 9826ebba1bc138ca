/// <summary>
/// Shows the POI enter prompt while the player is inside, waiting until no menu is open, and hides
/// it on exit; a menu area opening during the stay re-arms it through OnMenu.
/// </summary>
public class TriggerShowPOIPrompt : TriggerOnlyByPlayer
{
    public bool _tryShowPrompt;

    public override void EnterTriggerAction()
    {
        base.EnterTriggerAction();
        ShowPrompt();
        MenuManager.Instance.AddListener("OpenedMenuArea", null, OnMenu);

    }

    public override void ExitTriggerAction()
    {
        MenuManager.Instance.RemoveListener("OpenedMenuArea", OnMenu);
        ShowHideActionPrompt.ShowPrompt(0);
    }

    // A menu area opened over the prompt: it is hidden, and shown again once the menus are closed.
    public void OnMenu()
    {
        ShowHideActionPrompt.ShowPrompt(0);
        ShowPrompt();
    }

    public void ShowPrompt()
    {
        // The next Update takes the flag and keeps trying until a MenuManager exists and no menu
        // is open.
        _tryShowPrompt = true;
        base.Update();
    }

    public override void Update()
    {
        base.Update();

        if (_tryShowPrompt)
        {
            if ((bool)MenuManager.Instance && UIManager.Instance.MenuIsOpened == false)
            {
                ShowHideActionPrompt.ShowPrompt(-1, Interactable.GetInteractString(-1), () => { return MenuManager.Instance; }
                                                , InterfaceTRC.KeyType.POI_Enter);
                _tryShowPrompt = false;   
            }
        }
    }
}

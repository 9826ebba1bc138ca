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

    public void ShowPrompt()
    {
        _tryShowPrompt = true;
        base.Update();
    }

    public override void Update()
    {
        base.Update();

        if (_tryShowPrompt)
        {
            if ((bool)MenuManager.Instance && Menus.IsOpen == false)
            {
                ShowHideActionPrompt.ShowPrompt(-1, Interactable.GetInteractString(-1), () => { return MenuManager.Instance; }
                                                , InterfaceTRC.KeyType.POI_Enter);
                _tryShowPrompt = false;   
            }
        }
    }
}

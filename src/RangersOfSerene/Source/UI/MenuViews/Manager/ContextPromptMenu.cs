using TalneRex.UI;

// A prompt that opens over the game and shows a pane (the save file list) inside it.
public class ContextPromptMenu : UIWindow
{
	public UIWindow _pane;

	public void Open(UIWindow inPane)
	{
		_pane = inPane;
		Open();
		if (_pane != null)
			_pane.Open();
	}

	public override void Back()
	{
		if (_pane != null && _pane.IsOpen)
			_pane.Close(false, false);
		_pane = null;
		base.Back();
	}
}

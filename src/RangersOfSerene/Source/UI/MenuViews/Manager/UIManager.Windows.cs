using TalneRex.UI;

public partial class UIManager
{
	// The window of that kind under the manager, named by its object or its kind.
	public bool TryGetWindow<T>(string inName, out T outWindow) where T : UIWindow
	{
		foreach (T window in this.GetComponentsInChildren<T>(true))
		{
			if (window.name == inName || window.GetType().Name == inName)
			{
				outWindow = window;
				return true;
			}
		}
		outWindow = null;
		return false;
	}
}

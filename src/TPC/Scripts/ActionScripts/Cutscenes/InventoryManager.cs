using UnityEngine;

// The inventory screen's state: whether its UI is open and which screen it shows.
public class InventoryManager : MonoBehaviour
{
	public enum UIScreen { Inventory }

	public static InventoryManager inst;

	public bool _UIEnabled;
	public UIScreen curScreen;

	public void Awake()
	{
		inst = this;
	}

	public void CloseInventoryScreen()
	{
		_UIEnabled = false;
	}
}

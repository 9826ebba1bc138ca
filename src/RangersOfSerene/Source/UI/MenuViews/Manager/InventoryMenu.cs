// The inventory screen: it opens its map tab on the player, and closes it with itself.
public class InventoryMenu : TalneRex.UI.UIWindow
{
	public TalneRex.UI.MapTab mapTab;

	protected override void OpenCall()
	{
		mapTab.Open(Player.Instance.transform);
	}

	protected override void CloseCall()
	{
		mapTab.Close();
	}
}

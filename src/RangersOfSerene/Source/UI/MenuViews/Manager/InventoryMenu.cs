// The inventory screen.
public class InventoryMenu : TalneRex.UI.UIWindow
{
}

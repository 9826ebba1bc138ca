// The help screen.
public class HelpMenu : TalneRex.UI.UIWindow
{
}

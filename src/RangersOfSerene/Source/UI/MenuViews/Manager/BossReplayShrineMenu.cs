// The shrine's menu of bosses to fight again.
public class BossReplayShrineMenu : TalneRex.UI.UIWindow
{
}

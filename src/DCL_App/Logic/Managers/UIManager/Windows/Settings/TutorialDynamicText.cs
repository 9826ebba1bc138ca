using System.Text.RegularExpressions;
using InControl;

namespace TalneRex.Tutorial
{
    // Tutorial texts name actions in braces, {Jump}; each is shown as the first binding of that action in the running controls.
    public static class TutorialDynamicText
    {
        static readonly Regex Token = new Regex(@"\{([^{}]+)\}");

        public static string Replace(string inText)
        {
            if (string.IsNullOrEmpty(inText) || Controls.Inst == null || !Controls.Inst.initialized)
                return inText;
            return Token.Replace(inText, m =>
            {
                foreach (PlayerAction action in Controls.Inst.AllActions())
                    if (action.Name == m.Groups[1].Value && action.Bindings.Count > 0)
                        return action.Bindings[0].Name;
                return m.Value;
            });
        }
    }
}

namespace TalneRex.UI
{
    // Asks the canvases to lay out again after a menu changed its content.
    public static class UIReset
    {
        public static void Set()
        {
            UnityEngine.Canvas.ForceUpdateCanvases();
        }
    }
}

// Stand-in for HandyLib (HandyLib.Visual): the debug helper's switch for logging to the screen.
namespace HandyLib.Visual
{
    public static class DebugHelper
    {
        public static bool logToScreen;
    }
}

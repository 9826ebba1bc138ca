// Stand-in for Facepunch.Steamworks: Steam is not running, so the client never becomes valid, nobody is signed in and no DLC is owned unless a test gives it; stats are kept in memory.
using System.Collections.Generic;

namespace Facepunch.Steamworks
{
    public class Client : System.IDisposable
    {
        public class StatsApi
        {
            public readonly Dictionary<string, int> Values = new Dictionary<string, int>();
            public bool Set(string name, int value) { Values[name] = value; return true; }
        }
        public class ScreenshotsApi { public void Trigger() { } }
        public class AppApi
        {
            // Stand-in only: the DLC that a test gives the user; none otherwise.
            public readonly HashSet<uint> OwnedDlc = new HashSet<uint>();
            public bool IsDlcInstalled(uint appId) => OwnedDlc.Contains(appId);
        }

        public readonly uint AppId;
        public Client(uint appId) { AppId = appId; }
        public bool IsValid => false;
        public string Username => "";
        public string CurrentLanguage => "";
        public ulong SteamId => 0;
        public StatsApi Stats { get; } = new StatsApi();
        public ScreenshotsApi Screenshots { get; } = new ScreenshotsApi();
        public AppApi App { get; } = new AppApi();
        public void Update() { }
        public void Dispose() { }
    }
}

namespace Steamworks
{
    public static class SteamApps
    {
        public static string GameLanguage => "";
    }
}

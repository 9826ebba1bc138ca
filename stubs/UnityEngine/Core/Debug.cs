// Stand-in for UnityEngine: Debug, LogType, Application, RuntimePlatform, SystemLanguage, NetworkReachability.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Fixed at false in this stub; in Unity it is true in the Editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static bool developerConsoleVisible { get; set; }

        static void Write(LogType type, string message, string stack = "")
        {
            var prefix = type switch { LogType.Warning => "Warning: ", LogType.Error => "Error: ", LogType.Assert => "Assertion failed: ", LogType.Exception => "Exception: ", _ => "" };
            Console.WriteLine(prefix + message);
            Application.Raise(message, stack, type);
        }
        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Write(LogType.Log, Text(message));
        public static void Log(object message, Object context) => Write(LogType.Log, Text(message));
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message));
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, Text(message));
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, Text(message));
        public static void LogError(object message, Object context) => Write(LogType.Error, Text(message));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception)
        {
            var stack = exception.StackTrace ?? "";
            var first = stack.Split('\n')[0].Trim();
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + (first.Length > 0 ? " (" + first + ")" : ""), stack);
        }
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Text(message)); }
        public static void Assert(bool condition, object message, Object context) => Assert(condition, message);
        public static void Assert(bool condition, Object context) => Assert(condition);
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args)); }

        /// <summary>
        /// DrawLine and DrawRay draw nothing in this stub, unlike Unity, which shows the lines in
        /// the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16,
        WebGLPlayer = 17, PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32, Stadia = 34, GameCoreXboxSeries = 36, GameCoreXboxOne = 37, PS5 = 38
    }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
        Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = Hugarian
    }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Action<bool> focusChanged;
        internal static void Raise(string message, string stack, LogType type)
        {
            logMessageReceived?.Invoke(message, stack, type);
            logMessageReceivedThreaded?.Invoke(message, stack, type);
        }

        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "StandIn");
                Directory.CreateDirectory(p);
                return p.Replace('\\', '/');
            }
        }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\').Replace('\\', '/');
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static string temporaryCachePath => Path.GetTempPath().TrimEnd('/', '\\').Replace('\\', '/');
        /// <summary>
        /// These are fixed values here, while Unity reports isPlaying and isEditor from where the
        /// code actually runs.
        /// </summary>
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isBatchMode => false;
        public static bool isMobilePlatform => false;
        public static bool isConsolePlatform => false;
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version { get; set; } = "1.0";
        public static string unityVersion => "2021.3.0f1";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Company";
        public static string identifier { get; set; } = "com.company.game";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// Settable in this stub and NotReachable by default; in Unity it is read-only and reports
        /// the device's actual network state.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
        public static bool isFocused { get; private set; } = true;
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which opens the URL with the system's handler.
        /// </summary>
        public static void OpenURL(string url) { }

        public static void Quit() => Quit(0);
        /// <summary>
        /// Unlike Unity's Quit, which ends the player, this stub leaves the process running. It
        /// sets QuitRequested so that Run and RunSeconds stop stepping, and a second call returns
        /// at once.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (EngineLoop.QuitRequested) return;
            EngineLoop.QuitRequested = true;
            foreach (var c in Component.All.ToArray()) if (!c.destroyed) Messages.Send(c, "OnApplicationQuit");
            quitting?.Invoke();
            PlayerPrefs.SaveIfLoaded();
        }
        // Stand-in only: lets the start or a test switch focus/pause, sending OnApplicationFocus / OnApplicationPause.
        public static void SetFocus(bool focus)
        {
            isFocused = focus; focusChanged?.Invoke(focus);
            foreach (var c in Component.All.ToArray()) if (!c.destroyed && c.enabledState) Messages.Send(c, "OnApplicationFocus", focus);
            foreach (var c in Component.All.ToArray()) if (!c.destroyed && c.enabledState) Messages.Send(c, "OnApplicationPause", !focus);
        }
        internal static void ResetSettings()
        {
            targetFrameRate = -1; runInBackground = false; isFocused = true;
            logMessageReceived = null; logMessageReceivedThreaded = null; quitting = null; focusChanged = null;
        }
    }
}

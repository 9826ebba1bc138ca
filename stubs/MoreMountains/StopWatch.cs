// Stand-in for MoreMountains (Feel tools): the pause of every stopwatch at once, kept as a state.
using UnityEngine;

namespace MoreMountains.Tools
{
    public class StopWatch
    {
        public static bool AllPaused { get; private set; }
        static StopWatch() => EngineLoop.AddReset(() => AllPaused = false);
        public static void PauseAll() => AllPaused = true;
        public static void ResumeAll() => AllPaused = false;
    }
}

// Stand-in for UnityEngine.LowLevel.PlayerLoop, UnityEngine.PlayerLoop.PostLateUpdate: delegates added to the loop run each frame.
using System;

namespace UnityEngine.PlayerLoop
{
    public struct PostLateUpdate { public struct FinishLateSubmitRendering { } }
}

namespace UnityEngine.LowLevel
{
    public struct PlayerLoopSystem
    {
        public delegate void UpdateFunction();
        public Type type;
        public PlayerLoopSystem[] subSystemList;
        public UpdateFunction updateDelegate;
    }

    // The stand-in loop holds the PostLateUpdate node; delegates placed under it run after LateUpdate each frame.
    public static class PlayerLoop
    {
        static PlayerLoopSystem current;

        static PlayerLoop()
        {
            current = GetDefaultPlayerLoop();
            EngineLoop.AddSystem(LoopPhase.LateUpdate, () => Call(current.subSystemList));
            EngineLoop.AddReset(() => current = GetDefaultPlayerLoop());
        }

        static PlayerLoopSystem Node(Type t, params PlayerLoopSystem[] subs) => new PlayerLoopSystem { type = t, subSystemList = subs };

        /// <summary>
        /// The default loop here holds only PostLateUpdate and its FinishLateSubmitRendering node,
        /// unlike Unity's, which lists every player loop phase with its built-in systems.
        /// </summary>
        public static PlayerLoopSystem GetDefaultPlayerLoop() => Node(null,
            Node(typeof(UnityEngine.PlayerLoop.PostLateUpdate), Node(typeof(UnityEngine.PlayerLoop.PostLateUpdate.FinishLateSubmitRendering), new PlayerLoopSystem[0])));
        public static PlayerLoopSystem GetCurrentPlayerLoop() => current;
        public static void SetPlayerLoop(PlayerLoopSystem loop) => current = loop;

        static void Call(PlayerLoopSystem[] list)
        {
            if (list == null) return;
            foreach (var s in list.Clone() as PlayerLoopSystem[])
            {
                if (s.updateDelegate != null)
                    try { s.updateDelegate(); } catch (Exception e) { Debug.LogException(e); }
                Call(s.subSystemList);
            }
        }
    }
}

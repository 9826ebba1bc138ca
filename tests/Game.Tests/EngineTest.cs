using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Every test starts on a clean stand-in engine: the engine's state is static, as Unity's is.
    public abstract class EngineTest : IDisposable
    {
        static EngineTest() => Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH",
            System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Environment.ProcessId));

        protected EngineTest() => EngineLoop.Reset();
        public void Dispose() => EngineLoop.Reset();

        protected static T Make<T>(string name = null, GameObject parent = null) where T : Component
        {
            var go = new GameObject(name ?? typeof(T).Name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }
    }
}

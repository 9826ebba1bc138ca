using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Utility
{
    public class PlatformSpecific : MonoBehaviour
    {
        public enum BuildTarget
        {
            Editor = 1,
            Standalone = 2,
            PS4 = 32,
            PS5 = 64,
            XboxOne = 128
        }

        [Tooltip("Check these game object and script to see is in supported platform or not. If not, we will delete it.")]
        public Content[] contents;

        [System.Serializable]
        public class Content
        {
            [EnumFlag]
            [Tooltip("Which platforms for game object and script will work")]
            public BuildTarget support;
            public GameObject gameObject;
            public MonoBehaviour script;
            [Tooltip("We want to destroy the game object and script, or just disable them. Most of time we want to destroy to save memory.")]
            public bool destroy;
        }

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Awake() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Process(bool inBuild) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReOrderSelectableNav(UnityEngine.UI.Selectable inSelectable) { }
        #endregion
    }

}

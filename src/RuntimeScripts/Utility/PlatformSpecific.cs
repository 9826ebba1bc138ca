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
        public void Awake()
        {
            Process(false);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Process(bool inBuild)
        {
            BuildTarget current = Application.isEditor && !inBuild ? BuildTarget.Editor : GetBuildPlatform();
            if (contents == null)
                return;
            foreach (Content content in contents)
            {
                if ((content.support & current) != 0)
                    continue;
                if (content.script != null)
                {
                    if (content.destroy)
                        Destroy(content.script);
                    else
                        content.script.enabled = false;
                }
                if (content.gameObject != null)
                {
                    UnityEngine.UI.Selectable selectable = content.gameObject.GetComponent<UnityEngine.UI.Selectable>();
                    if (selectable != null)
                        ReOrderSelectableNav(selectable);
                    if (content.destroy)
                        Destroy(content.gameObject);
                    else
                        content.gameObject.SetActive(false);
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReOrderSelectableNav(UnityEngine.UI.Selectable inSelectable)
        {
            // The selectables that led to the removed one now lead past it.
            UnityEngine.UI.Navigation removed = inSelectable.navigation;
            foreach (UnityEngine.UI.Selectable other in FindObjectsOfType<UnityEngine.UI.Selectable>())
            {
                if (other == inSelectable)
                    continue;
                UnityEngine.UI.Navigation nav = other.navigation;
                if (nav.selectOnUp == inSelectable) nav.selectOnUp = removed.selectOnUp;
                if (nav.selectOnDown == inSelectable) nav.selectOnDown = removed.selectOnDown;
                if (nav.selectOnLeft == inSelectable) nav.selectOnLeft = removed.selectOnLeft;
                if (nav.selectOnRight == inSelectable) nav.selectOnRight = removed.selectOnRight;
                other.navigation = nav;
            }
        }
        private static BuildTarget GetBuildPlatform()
        {
#if UNITY_PS4
            return BuildTarget.PS4;
#elif UNITY_PS5
            return BuildTarget.PS5;
#elif UNITY_XBOXONE
            return BuildTarget.XboxOne;
#else
            return BuildTarget.Standalone;
#endif
        }
        #endregion
    }

}

/*
 * Strips editor-only content when not running in the editor. Awake calls Process only outside the
 * editor, and Process either destroys the whole game object or destroys each listed non-null
 * script and then this component.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Utility
{
    public class EditorOnly : MonoBehaviour
    {
        [Description("Note!", "For game object saved in scene, this will process in build time. Otherwise, it will process in runtime", 2)]
        [Tooltip("This game object is editor only or not")]
        public bool applyGameObject;
        [Tooltip("Which scripts are editor only.")]
        public MonoBehaviour[] applyScripts;

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Awake()
        {
            if (!Application.isEditor)
                Process();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Process()
        {
            if (applyGameObject)
            {
                // Destroying the game object takes the listed scripts and this component with it,
                // so the script loop is skipped.
                Destroy(gameObject);
                return;
            }
            if (applyScripts != null)
                foreach (MonoBehaviour script in applyScripts)
                    if (script != null)
                        Destroy(script);
            // The marker removes itself once its scripts are gone.
            Destroy(this);
        }
        #endregion
    }
}

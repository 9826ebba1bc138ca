/*
 * Holds lists of game objects, scripts and colliders along with two flags. It exposes Unity's
 * OnDisable and OnDestroy hooks and a DoEnabling method that takes one bool. All three have empty
 * bodies, so calling them changes no state.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Utility
{
    public class EnableOnDisable : MonoBehaviour
    {
        public bool alsoCheckForDestroy;
        public bool requireSelfDisable;
        public GameObject[] enableList;
        public MonoBehaviour[] enableScripts;
        public Collider[] enableColliders;

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDisable() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoEnabling(bool inSelfDisable) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDestroy() { }
        #endregion
    }
}

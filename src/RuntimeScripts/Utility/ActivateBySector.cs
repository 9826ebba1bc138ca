/*
 * Holds the sector coordinates, game objects and scripts that decide what this component switches
 * on, plus its own state: a list of chunks, a coroutine handle and the current activate flag. The
 * Activate setter is the one path whose effect shows here. It records the flag and, only when the
 * new value is true, calls InternalActivate(true) at once. Clearing the flag therefore does not
 * deactivate anything by itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Streaming
{
    public class ActivateBySector : MonoBehaviour
    {
        [Description("How to use", "Use this to activate this game object or Scripts in/under this game object hierarchy base on sectors", 2)]
        [Tooltip("We will activate this game object or scripts when one of these sectors is loading or loaded.")]
        public Vector2Int[] sectors;
        [Tooltip("We want to activate these game objects")]
        public GameObject[] activateGameObjects;
        [Tooltip("Scripts we want to activate")]
        public MonoBehaviour[] activateScripts;

        public List<SECTR_Chunk> _sectors;
        public Coroutine _delayActive;
        public bool _activate;

        #region Set/Get
        /// <summary>
        /// Setting false only updates _activate; InternalActivate(false) is never called on this
        /// path.
        /// </summary>
        public bool Activate { [MethodImpl(MethodImplOptions.NoInlining)]set {
            _activate = value;
            if(_activate) {
                InternalActivate(true);
            }
        }}
        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDestroy() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SectorStateChanged(SECTR_Chunk inSource, SECTR_Chunk.LoadState inLoadState) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator DelayActivate(bool inActivate) { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InternalActivate(bool inActivate) { }
        #endregion
    }
}

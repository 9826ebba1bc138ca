/*
 * Mirrors this component's enable state onto linked game objects. Enabling turns the links on, and
 * disabling turns them off at once. The exception is onlyOnSelf with the object itself still
 * active, when the disable came from the hierarchy or the component alone. Then the component
 * joins the global CheckDisabled list, and CheckDisable turns the links off once the object's own
 * active flag goes false and then leaves the list.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TalneRex.Engine;
using UnityEngine;

namespace TalneRex.Utility
{
    public class LinkEnableAndDisable : MonoBehaviour
    {
        public GameObject[] linkGameObjects;
        [Tooltip("We only want to disable link game objects when this game object is disabled not from the hierarchy.")]
        public bool onlyOnSelf;

        public bool _addCheckDisable;

        #region Set/Get
        /// <summary>
        /// _addCheckDisable tracks membership so the list is touched only on a real change, and the
        /// Contains checks keep duplicates out.
        /// </summary>
        public bool AddCehckDisable { [MethodImpl(MethodImplOptions.NoInlining)]set {
            if(value) {
                if(!_addCheckDisable) {
                    var check = GameUpdate.AllUpdates.all.GetComponent<GameUpdate.AllUpdates>().CheckDisabled;
                    if(!check.Contains(this))
                        check.Add(this);
                    _addCheckDisable = true;
                }
            } else {
                if(_addCheckDisable) {
                    var check = GameUpdate.AllUpdates.all.GetComponent<GameUpdate.AllUpdates>().CheckDisabled;
                    if(check.Contains(this))
                        check.Remove(this);
                    _addCheckDisable = false;
                }
            }
        }}


        #endregion
        #region Public
        /// <summary>
        /// Leaving the list on destroy stops CheckDisabled from holding a destroyed component.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDestroy() { AddCehckDisable = false; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDisable() {
            // For example, with onlyOnSelf on and a parent deactivated, activeSelf stays true, so
            // the links stay on and CheckDisable watches for this object going inactive.
            if(!onlyOnSelf || !gameObject.activeSelf)
                SetLinks(false);
            else
                AddCehckDisable = true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnEnable() {
            AddCehckDisable = false;
            SetLinks(true);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckDisable() {
            if(!gameObject.activeSelf) {
                SetLinks(false);
                AddCehckDisable = false;
            }
        }

        public void SetLinks(bool inActive) {
            if(linkGameObjects == null)
                return;
            foreach(var link in linkGameObjects)
                if(link != null)
                    link.SetActive(inActive);
        }
        #endregion
    }
}

/*
 * Component holding a list of game objects and an optional Item, with the Unity hooks Awake and
 * OnDestroy and an OnDurabilityChange handler taking old and new float values.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Utility
{
    public class EnableOnDestroy : MonoBehaviour
    {
        public GameObject[] enableList;
        [Tooltip("Do the the enabling when the item destroy from durability. If null Monobehavior destroy will trigger the enabling.")]
        public Item item;

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Awake() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDurabilityChange(float inOld, float inNew) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDestroy() { }
        #endregion
    }
}

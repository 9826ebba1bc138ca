using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Utility
{
    public class IncrementKillCount : MonoBehaviour
    {
        public KillType killType;
        public Actor targetActor;

        #region Set/Get
        public enum KillType
        {
            Animal,
            Undead,
            Champion,
        }
        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnEnable() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDisable() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDeath(Actor inActor) { }
        #endregion
    }

}

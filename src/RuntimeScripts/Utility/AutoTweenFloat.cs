using System.Runtime.CompilerServices;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

namespace TalneRex.Utility
{
    [System.Serializable]
    public class AutoTweenFloat
    {
        [Tooltip("The start value")]
        public float start;
        [Tooltip("The end value. But if both start and end value are 0, then we will not use this at all.")]
        public float end;
        [Tooltip("How many seconds we want to lerp from start to end? 0 means we will change the value right away.")]
        public float duration;
        [Tooltip("What kind of curve we want to use to lerp the value")]
        public Ease ease;

        public Tween _tweener;

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DestroyTween() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ToStart(DOSetter<float> inSetter) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ToEnd(DOSetter<float> inSetter) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitTween(DOSetter<float> inSetter) { }
        #endregion
    }
}

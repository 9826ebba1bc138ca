using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace TalneRex.Utility
{
    public class GenericDelegate
    {
        public static List<GenericDelegate> _recyclePool;

        public List<IGenericDelegate> callbacks;

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GenericDelegate RequestGenericDelegate() { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReturnGenericDelegate(GenericDelegate inGenericDelegrate) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterCallback(IGenericDelegate inCallback) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnregisterCallback(IGenericDelegate inCallback) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InvokeCallback() { }
        #endregion
    }
}

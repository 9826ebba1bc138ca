using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace TalneRex.Utility
{
    public class RecycleList<T>
    {
        public Stack<List<T>> _recycle;
        public int _newCapacity;

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<T> Request() { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Return(List<T> inRecycle) { }
        #endregion
    }
}

/*
 * Pool of lists: Request pops one from a lazily built stack or makes a new one sized by
 * _newCapacity, and Return clears a list and pushes it back.
 */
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
        public List<T> Request()
        {
            if (_recycle != null && _recycle.Count > 0)
                return _recycle.Pop();
            return new List<T>(_newCapacity);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Return(List<T> inRecycle)
        {
            if (inRecycle == null)
                return;
            // Clearing on return means Request always yields an empty list, though a reused one
            // keeps its grown capacity.
            inRecycle.Clear();
            if (_recycle == null)
                _recycle = new Stack<List<T>>();
            _recycle.Push(inRecycle);
        }
        #endregion
    }
}

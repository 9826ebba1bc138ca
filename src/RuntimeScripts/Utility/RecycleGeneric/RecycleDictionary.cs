/*
 * Pool of dictionaries: Request pops one from a lazily built stack or makes a new one sized by
 * _newCapacity, and Return clears a dictionary and pushes it back.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace TalneRex.Utility
{
    public class RecycleDictionary<T1, T2>
    {
        public Stack<Dictionary<T1, T2>> _recycle;
        public int _newCapacity;

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<T1, T2> Request()
        {
            if (_recycle != null && _recycle.Count > 0)
                return _recycle.Pop();
            return new Dictionary<T1, T2>(_newCapacity);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Return(Dictionary<T1, T2> inRecycle)
        {
            if (inRecycle == null)
                return;
            inRecycle.Clear();
            if (_recycle == null)
                _recycle = new Stack<Dictionary<T1, T2>>();
            // A caller must return each dictionary once and stop using it, since the next Request
            // may hand it out again.
            _recycle.Push(inRecycle);
        }
        #endregion
    }
}

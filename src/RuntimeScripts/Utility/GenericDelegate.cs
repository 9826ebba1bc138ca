/*
 * Pooled multicast callback holder: each GenericDelegate keeps a list of IGenericDelegate
 * receivers, and InvokeCallback calls them all. Instances come from RequestGenericDelegate, which
 * reuses the static _recyclePool last-in first-out or builds a new one. ReturnGenericDelegate
 * empties an instance and puts it back in that pool.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace TalneRex.Utility
{
    public interface IGenericDelegate
    {
        void InvokeCallback();
    }

    public class GenericDelegate
    {
        public static List<GenericDelegate> _recyclePool;

        public List<IGenericDelegate> callbacks;

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GenericDelegate RequestGenericDelegate()
        {
            if (_recyclePool != null && _recyclePool.Count > 0)
            {
                GenericDelegate pooled = _recyclePool[_recyclePool.Count - 1];
                _recyclePool.RemoveAt(_recyclePool.Count - 1);
                return pooled;
            }
            // A pooled instance keeps its cleared callbacks list, so only brand-new instances take
            // a list from the shared recycler.
            return new GenericDelegate { callbacks = MUtility.recycleGenericDelegateList.Request() };
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReturnGenericDelegate(GenericDelegate inGenericDelegrate)
        {
            if (inGenericDelegrate == null)
                return;
            inGenericDelegrate.callbacks.Clear();
            if (_recyclePool == null)
                _recyclePool = new List<GenericDelegate>();
            // The Contains check stops a double return from pooling one instance twice, which
            // would hand it to two requesters.
            if (!_recyclePool.Contains(inGenericDelegrate))
                _recyclePool.Add(inGenericDelegrate);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterCallback(IGenericDelegate inCallback)
        {
            if (inCallback != null && !callbacks.Contains(inCallback))
                callbacks.Add(inCallback);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnregisterCallback(IGenericDelegate inCallback)
        {
            callbacks.Remove(inCallback);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InvokeCallback()
        {
            // Looping over a copy lets a receiver register or unregister during the call without
            // breaking the loop; such changes apply on the next invoke.
            List<IGenericDelegate> current = MUtility.recycleGenericDelegateList.Request();
            current.AddRange(callbacks);
            for (int i = 0; i < current.Count; i++)
                current[i].InvokeCallback();
            MUtility.recycleGenericDelegateList.Return(current);
        }
        #endregion
    }
}

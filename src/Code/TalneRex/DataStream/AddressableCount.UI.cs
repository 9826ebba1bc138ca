using System;
using System.Collections.Generic;

namespace TalneRex.Manager
{
    // The names the UI reaches a counted addressable by: its loaded asset, keeping and releasing it, callbacks on load.
    public partial class AddressableCount<T>
    {
        public readonly List<Action<AddressableCount<T>>> _loadCallbacks = new List<Action<AddressableCount<T>>>();

        public T sprite { get => resource; set => resource = value; }
        public T Sprite => resource;
        public T Resource => resource;
        public T asset => resource;
        public AddressableCount<T> Value => this;

        public static implicit operator T(AddressableCount<T> inCount) => inCount?.resource;

        public void Retain(Action<AddressableCount<T>> inLoaded)
        {
            AddReferenceAsync(inLoaded, false);
        }

        public void ReleaseAsset() { RemoveReference(); }
        public void Dispose() { RemoveReference(); }

        // The callback runs when the asset is loaded, at once when it already is.
        public void RegisterLoadCallback(Action<AddressableCount<T>> inLoaded)
        {
            if (resource != null)
            {
                inLoaded?.Invoke(this);
                return;
            }
            _loadCallbacks.Add(inLoaded);
            AddReferenceAsync(Loaded, false);
        }

        public void RemoveLoadCallback(Action<AddressableCount<T>> inLoaded)
        {
            _loadCallbacks.Remove(inLoaded);
        }

        void Loaded(AddressableCount<T> inCount)
        {
            foreach (Action<AddressableCount<T>> callback in _loadCallbacks.ToArray())
                callback?.Invoke(inCount);
        }
    }
}

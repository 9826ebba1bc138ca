using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace TalneRex
{
    // Gives back a loaded addressable: the handle, or the asset a reference holds.
    public static class AddressableReferenceExtensions
    {
        public static void unLoadReference(this AsyncOperationHandle inHandle)
        {
            if (inHandle.IsValid())
                Addressables.Release(inHandle);
        }

        public static void unLoadReference(this AssetReference inReference)
        {
            inReference.ReleaseAsset();
        }
    }
}

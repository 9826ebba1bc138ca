using TalneRex.Manager;
using UnityEngine;

public partial class AddressableManager
{
	// Loads the asset at that path, counted, and hands it on once it is loaded.
	public static void LoadComponentAssetAsync<T>(string inPath, System.Action<AddressableCount<T>> inLoaded) where T : Object
	{
		Instance.GetResource(new AddressableCount<T> { resourcePath = inPath }, inLoaded);
	}
}

namespace TalneRex.Data
{
	public partial class ItemData
	{
		// The address of the item's prefab, and the name its spawned copies carry.
		public string prefab => _sdRecord != null ? _sdRecord.prefabPath : _resourcesPath;
		public string name => System.IO.Path.GetFileName(prefab);
		// The prefab that is loaded for the item dropped into the world.
		public string mediumItemPathToLoad => prefab;
	}
}

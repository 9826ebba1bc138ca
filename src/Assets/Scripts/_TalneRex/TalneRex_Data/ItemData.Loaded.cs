namespace TalneRex.Data
{
	public partial class ItemData
	{
		// The item of this data has been loaded into the world.
		public void OnItemLoaded(Item inItem, bool inFromEvent)
		{
			_onItemLoaded?.Invoke(inItem, inFromEvent);
		}
	}
}

namespace TalneRex.Data
{
	public partial class ItemData
	{
		// The tier the item has been crafted up to: a new item is intact.
		public ManufactureStarStatusType _status = ManufactureStarStatusType.Recipe_Intact;
		public ManufactureStarStatusType Status => _status;
	}
}

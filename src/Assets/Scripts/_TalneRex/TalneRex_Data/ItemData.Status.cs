namespace TalneRex.Data
{
	public partial class ItemData
	{
		// The tier the item has been crafted up to.
		public ManufactureStarStatusType _status;
		public ManufactureStarStatusType Status => _status;
	}
}

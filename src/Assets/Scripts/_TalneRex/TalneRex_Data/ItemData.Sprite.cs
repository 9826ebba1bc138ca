namespace TalneRex.Data
{
	public partial class ItemData
	{
		// Where the item's icon loads from: its record's icon.
		public string SpritePath => _sdRecord != null && _sdRecord.icon != null ? _sdRecord.icon.resourcePath : null;
	}
}

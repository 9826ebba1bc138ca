namespace TalneRex.Data
{
	public partial class ItemData
	{
		public ItemSave Save()
		{
			return new ItemSave(this);
		}

		// What the save holds beyond the record the item was made from: its place in its stack.
		public ItemData Load(ItemSave inSave)
		{
			_stackIndex = inSave._stackIndex;
			return this;
		}

		// The item stops running as it did while equipped.
		public void Pause()
		{
			OnExitEquipped();
		}

		public void PrepareDestroy()
		{
			Destroy();
		}

		// Whether the data ID of the item's record lies from inMin to inMax.
		public bool InRange(int inMin, int inMax)
		{
			SRItem record = _sdRecord ?? TalneRex.Manager.StaticDataManager.GetItemData<SRItem>(Id);
			return record != null && record.dataID >= inMin && record.dataID <= inMax;
		}
	}
}

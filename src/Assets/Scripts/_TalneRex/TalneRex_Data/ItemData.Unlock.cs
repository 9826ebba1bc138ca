namespace TalneRex.Data
{
	public partial class ItemData
	{
		// The unlock level the item was found at, kept in the world's save.
		public int _unlockLevel;
		// What the item turns into when destroyed in the world (see GameManager.ConvertObject).
		public string _tag = GameDefines.InvalidConvertTag;

		public void DestroyGameObject()
		{
			if (_item != null)
				UnityEngine.Object.Destroy(_item.gameObject);
		}
	}
}

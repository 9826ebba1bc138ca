using TalneRex.Manager;
using UnityEngine;

// An item lying in the world to be picked up; its icon is shown in the pickup window.
public class PickUp : MonoBehaviour
{
	[System.Serializable]
	public class PickUpIcon
	{
		public string path;
		public AddressableCount<Sprite> _count;

		public AddressableCount<Sprite> Sprite => _count ?? (_count = new AddressableCount<Sprite> { resourcePath = path });
	}

	public PickUpIcon uiPickUpIcon = new PickUpIcon();
}

// The game's data as the pickup window reads it: the roster member being played and the icon of their outfit.
public partial class GameData
{
	public class Outfit
	{
		public AddressableCount<Sprite> icon = new AddressableCount<Sprite>();
	}

	public class RosterMember
	{
		public Outfit customOutfit = new Outfit();
	}

	public static readonly GameData Instance = new GameData();
	public RosterMember RosterCurrentMember = new RosterMember();
}

// What an item is for; the grappling hook looks for the item that moves the player.
public partial class Item
{
    public enum ItemType { None, Mobility }

    public virtual ItemType Type => ItemType.None;
}

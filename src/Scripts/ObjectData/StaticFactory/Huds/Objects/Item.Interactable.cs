public partial class Item
{
    // The item's interactable side: the item itself when it is an interactable one.
    public InteractableItem interactable => this as InteractableItem;
}

public partial class Item
{
    // Knocked off the puzzle magnet that it sits on.
    public bool AttachedOut { get; set; }
}

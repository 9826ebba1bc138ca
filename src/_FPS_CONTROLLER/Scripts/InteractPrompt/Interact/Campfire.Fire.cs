public partial class Campfire
{
    // The fire system lit the campfire.
    public void Open()
    {
        UseOnFireMaterial();
    }

    // The fire system put the campfire out.
    public void Close()
    {
        UseNoFireMaterial();
    }
}

public partial class PlayerController
{
    // The player is dazed while knocked down.
    public bool IsDazed => _player.IsKnockedDown;
}

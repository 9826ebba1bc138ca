public partial class Player
{
    /// <summary>
    /// Returns the grounded flag that the player keeps; no cast happens here.
    /// </summary>
    public bool PlayerOnGround()
    {
        return isGrounded;
    }
}

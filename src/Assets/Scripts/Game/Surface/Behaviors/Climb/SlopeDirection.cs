// Which way the ground slopes from the character when going from crouch to climb.
public enum SlopeDirection
{
    None,
    Up,
    Down,
    Left,
    Right
}

/// <summary>
/// The scenes the game switches between: the menu, the world, or an empty one.
/// </summary>
public enum GameScene
{
    Menu,
    World,
    Empty
}

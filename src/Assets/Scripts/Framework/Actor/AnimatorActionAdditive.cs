/// <summary>
/// Holds only the enum of additive action kinds.
/// </summary>
public static class AnimatorActionAdditive
{
    public enum ActionType { Nothing, Arm, UpperBody }
}

using System;

[Serializable]
public struct AnimatorActionUpperBody
{
    public enum ActionType { None }
    public const int Null = (int)ActionType.None;

    public int index;

    public AnimatorActionUpperBody(int inIndex) { index = inIndex; }

    public static implicit operator int(AnimatorActionUpperBody inAction) => inAction.index;
    public static implicit operator AnimatorActionUpperBody(int inIndex) => new AnimatorActionUpperBody(inIndex);

    public void WasSet(Character inCharacter) { }
    public void StartEvent(Character inCharacter) { }
}

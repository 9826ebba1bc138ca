/*
 * Wraps a left-arm action index. It converts both ways with int, and zero is Null.
 */
using System;

[Serializable]
public struct AnimatorActionLeftArm
{
    public const int Null = 0;

    public int index;

    public AnimatorActionLeftArm(int inIndex) { index = inIndex; }

    public static implicit operator int(AnimatorActionLeftArm inAction) => inAction.index;
    public static implicit operator AnimatorActionLeftArm(int inIndex) => new AnimatorActionLeftArm(inIndex);

    /// <summary>
    /// True when every bit of inFlag is set in index: 6 has 2 but not 1, and Null (0) is found in
    /// any index.
    /// </summary>
    public bool HasFlag(AnimatorActionLeftArm inFlag) => (index & inFlag.index) == inFlag.index;
    public void WasSet(Character inCharacter) { }
    public void StartEvent(Character inCharacter) { }
}

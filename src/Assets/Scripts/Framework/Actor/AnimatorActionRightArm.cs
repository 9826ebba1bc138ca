/*
 * A right-arm action as an int index, with implicit int conversions both ways and 0 as Null.
 */
using System;

[Serializable]
public struct AnimatorActionRightArm
{
    public const int Null = 0;

    public int index;

    public AnimatorActionRightArm(int inIndex) { index = inIndex; }

    public static implicit operator int(AnimatorActionRightArm inAction) => inAction.index;
    public static implicit operator AnimatorActionRightArm(int inIndex) => new AnimatorActionRightArm(inIndex);

    /// <summary>
    /// Bitwise test of all of inFlag's bits: index 5 holds 4 and 1, not 2. Testing Null is always
    /// true.
    /// </summary>
    public bool HasFlag(AnimatorActionRightArm inFlag) => (index & inFlag.index) == inFlag.index;
    public void WasSet(Character inCharacter) { }
    public void StartEvent(Character inCharacter) { }
}

/*
 * An action is an int index wrapped in a struct. The implicit conversions let ints and actions
 * stand in for each other, and the constants name the known indices.
 */
using System;

[Serializable]
public partial struct AnimatorAction
{
    public const int GrapplingHook = 1, Dash = 2, PullSwitch = 3, SwitchItemAsCurrentItem = 4,
        ClimbStart = 5, ClimbMid = 6, ClimbEnd = 7, StabMid = 8, StabEnd = 9, StabStop = 10, ConsumeFood = 11;

    public int index;

    /// <summary>
    /// this() zeroes the fields declared in the struct's other part, so only index is set.
    /// </summary>
    public AnimatorAction(int inIndex) : this() { index = inIndex; }

    public static implicit operator int(AnimatorAction inAction) => inAction.index;
    public static implicit operator AnimatorAction(int inIndex) => new AnimatorAction(inIndex);

    public void WasSet(Character inCharacter) { }
    public void StartEvent(Character inCharacter) { }
}

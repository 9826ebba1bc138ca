/*
 * An upper-body action: an int index plus the item id it uses up. Null comes from the enum's None,
 * which is 0.
 */
using System;

[Serializable]
public struct AnimatorActionUpperBody
{
    public enum ActionType { None }
    public const int Null = (int)ActionType.None;

    public int index;
    [UnityEngine.Tooltip("The id of the inventory item the action uses up once it has played far enough")]
    public string useItem;

    /// <summary>
    /// A struct constructor must assign every field, so useItem starts null. Converting from an int
    /// also goes through here, so the result never carries an item.
    /// </summary>
    public AnimatorActionUpperBody(int inIndex) { index = inIndex; useItem = null; }

    public static implicit operator int(AnimatorActionUpperBody inAction) => inAction.index;
    public static implicit operator AnimatorActionUpperBody(int inIndex) => new AnimatorActionUpperBody(inIndex);

    public void WasSet(Character inCharacter) { }
    public void StartEvent(Character inCharacter) { }
}

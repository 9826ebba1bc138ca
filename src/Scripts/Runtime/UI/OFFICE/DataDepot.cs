/*
 * The damage multipliers start at 1 and the additive bonuses start at 0, so an unset value changes
 * nothing. AddressableManager is one shared instance that adds and removes references on counted
 * addressables.
 */
using System.Collections.Generic;
using TalneRex.Manager;
using UnityEngine;

public enum ColorNameIndex
{
    DialoguePlayerText,
    CostNotMetText
}

public enum GameIconsFileIndex
{
    Good,
    Bad
}

// The player's stat modifiers from passives, the UI's named colours and its shared icons, as the stat displays read them.
public static class DataDepot
{
    public static float GlobalDamageModifier = 1f;
    public static float SwordDamageModifier = 1f;
    public static float AxeDamageModifier = 1f;
    public static float HammerDamageModifier = 1f;
    public static float SpearDamageModifier = 1f;
    public static float RangedDamageModifier = 1f;
    public static float MoveSpeedModifier;
    public static float HealthAdditional;
    public static float StaminaAdditional;
    /// <summary>
    /// One slot for each GameIconsFileIndex member, so adding a member grows the array. Slots stay
    /// null until assigned.
    /// </summary>
    public static Sprite[] gameIcons = new Sprite[System.Enum.GetValues(typeof(GameIconsFileIndex)).Length];

    public static readonly Dictionary<ColorNameIndex, Color> colors = new Dictionary<ColorNameIndex, Color>
    {
        { ColorNameIndex.DialoguePlayerText, new Color(0.4f, 0.85f, 0.4f) },
        { ColorNameIndex.CostNotMetText, new Color(0.9f, 0.3f, 0.3f) }
    };

    /// <summary>
    /// A name missing from colors reads as white instead of throwing.
    /// </summary>
    public static Color GetColor(ColorNameIndex inIndex) => colors.TryGetValue(inIndex, out Color color) ? color : Color.white;
}

// Keeps and releases counted addressables for the UI.
public partial class AddressableManager
{
    public static readonly AddressableManager Instance = new AddressableManager();

    public void GetResource<T>(AddressableCount<T> inCount, System.Action<AddressableCount<T>> inLoaded) where T : Object
    {
        // Each call adds one reference to inCount, and Release takes one away.
        inCount.AddReferenceAsync(inLoaded, false);
    }

    public void Release<T>(AddressableCount<T> inCount) where T : Object
    {
        inCount.RemoveReference();
    }
}

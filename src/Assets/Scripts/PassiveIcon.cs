using DarkTonic.MasterAudio;
using Facepunch.Steamworks;
using TalneRex;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Passive effect on the player.
/// </summary>
[System.Serializable]
public class PassiveIcon
{
    /// <summary>
    /// Tells us which passive type to apply this icon to.
    /// </summary>
    public PassiveType type;

    [Tooltip("The icon texture path in addressable")]
    public string iconPath;

    [Tooltip("true means we want to multiply 100 to the value from spreadsheet. So we will show 1 not 0.01")]
    public bool displayPercent;

    // self reference
    public AddressableCount<Sprite> _icon = null;

    // Functions
    public AddressableCount<Sprite> Icon
    {
        get { return _icon; }
    }

    /// <summary>
    /// Prepare for UI icon
    /// </summary>
    public void Init()
    {
        if ( iconPath == "" ||  _icon != null ) return;

        AddressableAssets.AddressableLoadAsset<Sprite>(iconPath, result =>
        {
            _icon          = result;
        } );
    }
}

using System;
using UnityEngine;

// What a UI element's tooltip shows: its icon and name, unless the name is turned off.
[Serializable]
public class TooltipElement
{
    public Sprite sprite;
    public string name;
    public bool _disableElementName;
}

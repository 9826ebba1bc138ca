/*
 * Gives an item the name its pooled prefab is kept under.
 */
using UnityEngine;

public partial class Item
{
    [Tooltip("The name of the item's prefab in the pools, for those who spawn it from its data")]
    public string spawnPool;
}

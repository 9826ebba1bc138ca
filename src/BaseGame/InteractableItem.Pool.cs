using System;
using UnityEngine;

// The pool slots of an item: where the scene keeps it and where the inventory keeps it, swapped as it comes in range.
public abstract partial class InteractableItem
{
    [Serializable]
    public class PoolSlot
    {
        [Tooltip("The index of the item's object in the individual object pools")]
        public int indexOfPool;
        [Tooltip("The object has left this pool slot")]
        public bool pullYourselfFromThePool;
    }

    [Serializable]
    public class PoolScening
    {
        public PoolSlot poolYr = new PoolSlot();
    }

    [Serializable]
    public class ItemInventory : PoolScening
    {
        [Tooltip("The item is not allowed by the inventory's item restrictions")]
        public bool failsItemRestrictions;
        [Tooltip("The object the inventory's pool slot held first")]
        public Transform poolOriginal;

        // Back out of the scene: the inventory's pool slot holds the object it held first again.
        public void SendToPool()
        {
            PathologicalGames.PoolManager.IndividualObjectPools[poolYr.indexOfPool] = poolOriginal;
            poolYr.pullYourselfFromThePool = false;
        }
    }

    [Tooltip("The item is checked against the inventory's item restrictions")]
    public bool doesMatchItemRestrictions;
    public PoolScening poolSceningStatic = new PoolScening();
    public ItemInventory inventory = new ItemInventory();

    // Worn or held by the player.
    public bool IsEquipped(Player inPlayer)
    {
        return inPlayer != null && Data != null && Data.CurrentLocation == TalneRex.Data.ObjectData.Location.Equipped;
    }
}

// An index into the individual object pools.
public struct PInt32
{
    public int value;

    public PInt32(int inValue)
    {
        value = inValue;
    }

    public static implicit operator int(PInt32 inIndex) => inIndex.value;
}

// The level's physics values.
public static class LevelMaster
{
    public static float gravityMagnitude => Physics.gravity.magnitude;
}

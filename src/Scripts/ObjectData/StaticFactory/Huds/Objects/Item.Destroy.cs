using UnityEngine;
using TalneRex.Data;

// What a destroyed item leaves: its loot.
public partial class Item
{
    // The loot of the item, from the spawner set for it.
    public void SpawnLoot(ItemData inData)
    {
        if (spawnFromSpawnerOnDestroy != null)
            spawnFromSpawnerOnDestroy.Spawn(inData.Position, inData.Rotation);
    }
}

using UnityEngine;
using TalneRex.Data;

// What a destroyed item leaves: its loot and its destroy effect.
public partial class Item
{
    // The loot of the item, from the spawner set for it.
    public void SpawnLoot(ItemData inData)
    {
        if (spawnFromSpawnerOnDestroy != null)
            spawnFromSpawnerOnDestroy.Spawn(inData.Position, inData.Rotation);
    }

    // The destroyed data's override effect, else the fire's or the material's destroy effect.
    public void PlayDestroyEffect(ObjectData inData, bool inFire)
    {
        if (inData.effectData.overrideDestroyEffect)
        {
            inData.effectData.overrideDestroyEffectName.Spawn(transform);
        }
        else if (inFire)
        {
            if (_fsm != null)
                _fsm.DestroyFromFire(transform, effectAttach);
        }
        else if (_ism != null)
        {
            _ism.DestroyFromDamage(materialType, transform, effectAttach, _useEquippableDestroy);
        }
    }
}

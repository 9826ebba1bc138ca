/*
 * Holds arrows in fixed slots. AddArrow records item data and starts an async prefab load.
 * AsyncSpawnableDone then spawns the prefab into the slot matching the recorded count, or the
 * first slot when there are more items than slots, parks it with physics off and loads its data
 * from the last recorded item. RemoveArrow drops the data and empties the spawn pools on slots
 * whose name contains the item name plus "(Clone)". Awake turns off trigger spawning on every
 * slot.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TalneRex.Data;
using TalneRex.Data.ScriptableObjects;
using TalneRex.Mechanism.Inventory.General;
using PathologicalGames;
using RootMotion.Dynamics;
using UnityEngine;

public class Quiver : InteractableItem
{
    [Header("Quiver Settings")]
    public Transform[] arrowSlots;

    /// <summary>
    /// Recorded arrows in add order. The load callback uses whichever entry is last when it runs.
    /// </summary>
    public List<ItemData> _spawnedInQuiver = new List<ItemData>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Awake()
    {
        base.Awake();

        foreach (Transform arrowSlot in arrowSlots)
        {
            // Every slot must carry a SpawnDespawnOnTrigger component.
            arrowSlot.GetComponent<SpawnDespawnOnTrigger>().enabled = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Start()
    {
        // Subscribed here and unsubscribed in OnDestroy, AddArrow and RemoveArrow.
        GameManager.Data.Events.OnInventoryChange += OnInventoryChange;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDestroy()
    {
        GameManager.Data.Events.OnInventoryChange -= OnInventoryChange;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnInventoryChange(PlayerData playerData, InventoryTabType inventoryTabType)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddArrow(ItemData data)
    {
        // Null data adds nothing and starts no load.
        if (data == null)
        {
            return;
        }

        _spawnedInQuiver.Add(data);
        if (_spawnedInQuiver.Count > 0)
        {
            GameManager.Data.Events.OnInventoryChange -= OnInventoryChange;
            CommonAsync.LoadAsync<Transform>(data.prefab, this, AsyncSpawnableDone);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AsyncSpawnableDone(SpawnPool inSpawnPool, Transform inPrefab)
    {
        ProjectileData settings = _spawnedInQuiver[_spawnedInQuiver.Count - 1] as ProjectileData;

        // With 3 slots, arrows 1 to 3 go to slots 0 to 2, and a 4th arrow goes to slot 0.
        Transform transform = inSpawnPool.Spawn(inPrefab, _spawnedInQuiver.Count.ConvertTo<float>() <= arrowSlots.Length.ConvertTo<float>() ? arrowSlots[_spawnedInQuiver.Count - 1] : arrowSlots[0]);
        transform.localPosition = new Vector3(0f, 0f, 0f);
        transform.localRotation = Quaternion.identity;

        Projectile proj = transform.GetComponentInChildren<Projectile>();

        // Disables the arrow's puppet and collider so it rests in the slot without physics.
        proj._cacheAgent.mode = PuppetMaster.Mode.Disabled;
        proj._cacheBoxCollider.enabled = false;

        proj.ResetData(settings);
        proj.onDestroyRemoveItem = false;
        proj.OnEquipmentResetData(_spawnedInQuiver[_spawnedInQuiver.Count - 1], true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveArrow(ItemData inData)
    {
        GameManager.Data.Events.OnInventoryChange -= OnInventoryChange;

        _spawnedInQuiver.Remove(inData);
        foreach (Transform arrow in arrowSlots)
        {
            // Matches slots by name containing the item name plus "(Clone)", then despawns and
            // cleans that slot's pool.
            if (arrow.name.Contains(inData.name + "(Clone)"))
            {
                SpawnPool spawnPool = arrow.GetComponent<SpawnPool>();
                if (spawnPool != null)
                {
                    spawnPool.CacheDespawnAll();
                    spawnPool.Clean();
                }
            }
        }
    }
}

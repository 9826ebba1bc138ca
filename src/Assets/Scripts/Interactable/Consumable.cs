/*
 * Drinking or eating a consumable changes the player's stats. It looks up its SRConsumable record
 * by static ID and caches its ConsumableData from the base data. On Start it registers
 * ApplyToPlayer as the effect's inventory-use handler, unless a handler is already set.
 */
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;

public class Consumable : InteractableItem
{
    public SRConsumable         _sdRecord;
    public ConsumableData       _data;
    public string ID => staticDataID;
    public ConsumableData Data => _data != null ? _data : _data = base.Data as ConsumableData;

    public override void ProcessStaticID()
    {
        base.ProcessStaticID();
        
        _sdRecord = StaticDataManager.GetItemData<SRConsumable>(staticDataID);
    }

    public override void ResetData(ObjectData inData)
    {
        base.ResetData(inData);

        _data = default;
    }

    public override void Start()
    {
        if (Effect.OnUseInInventory == null)
        {
            Effect.OnUseInInventory = ApplyToPlayer;
        }
    }

    // Eating or drinking this changes the player's stats by the effect's amounts.
    public void ApplyToPlayer()
    {
        Player player = Player.Instance;
        if (player == null)
        {
            return;
        }

        // Each amount is added as it stands, with no limit applied here; for example, a
        // healthAmount of -5 lowers current health by 5.
        player.stats.current.health.value += Effect.healthAmount;
        player.stats.current.cold.value += Effect.coldAmount;
        player.stats.current.hunger.value += Effect.hungerAmount;
        player.stats.current.exhaustion.value += Effect.exhaustionAmount;
    }
}

/*
 * On Start, sets the player's stamina maximum and value to maxStamina. It then builds each listed
 * item from its static record by id, adds it to the inventory and, when flagged, equips it at its
 * location. Equipping only follows a successful add, and nothing happens without a player that has
 * data.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.XR;
using TalneRex.Data;
using TalneRex.Manager;

/// <summary>
/// Demo script for root motion. Add given items to player.
/// </summary>
public class DemoGivePlayerItems : MonoBehaviour
{
    [System.Serializable]
    public class DemoItem
    {
        public string id;
        public StaticDataType type;
        public bool equip = false;
        public EquipLocationType equipLocation;
    }
    
    public float maxStamina = 400;
    public Transform userControlRotation;
    public bool startInSail = false;
    public DemoItem[] items;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        Player player = Player.Instance;
        if (player == null || player.PlayerData == null)
            return;

        player.stats.current.stamina.max = maxStamina;
        player.stats.current.stamina.value = maxStamina;

        // Stamina is set even when no items are listed.
        if (items == null)
            return;

        foreach (DemoItem item in items)
        {
            SRItem record = StaticDataManager.GetItemData<SRItem>(item.id);
            ItemData data = ObjectDataSetup.Create(record);
            data.ResetRecord(record);
            data._resourcesPath = item.id;

            if (player.PlayerData.AddToInventory(data) && item.equip)
                player.PlayerData.Equip(data, item.equipLocation, false);
        }
    }
}

using System;
using TalneRex.Data;

public partial class GameManager
{
    // The events of the player's data that objects in the world follow.
    public class DataEvents
    {
        public event Action<PlayerData, InventoryTabType> OnInventoryChange;

        public void CallOnInventoryChange(PlayerData inPlayerData, InventoryTabType inTab)
        {
            OnInventoryChange?.Invoke(inPlayerData, inTab);
        }
    }

    public class GameDataAccess
    {
        public readonly DataEvents Events = new DataEvents();
    }

    public static readonly GameDataAccess Data = new GameDataAccess();
}

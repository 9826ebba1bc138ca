using System.Collections.Generic;

namespace TalneRex
{
    // Which abilities the player's equipment grants; BindCurrent is the state bound now, copied into the player.
    public class PlayerEquipmentState
    {
        public static PlayerEquipmentState BindCurrent = new PlayerEquipmentState();

        public List<string> abilities = new List<string>();

        public PlayerEquipmentState Clone()
        {
            return new PlayerEquipmentState { abilities = new List<string>(abilities) };
        }
    }
}

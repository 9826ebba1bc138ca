using TalneRex.Data;

namespace TalneRex
{
    /// <summary>
    /// The player's inventory sizes and the names the player data starts from.
    /// </summary>
    public static class TalneRexConstants
    {
        public const int InvalidIndex = -1;
        public const int DefaultSlotCount = PlayerData.ConsumableSlotsWithoutBag;
        public const int DefaultResourceCapacity = 32;
        public const int DefaultMaterialCapacity = 32;
        public const int DefaultMapCapacity = 16;
        // The outfit slots that an outfit tab's best status asks for (IsSlotAvaliable): 12, then 24 and 48 (PlayerData.OutfitInitSlots).
        public const int DefaultOutfitInitCount = 12;
        public const int DefaultOutfitIncrement = 24;
        public const float DefaultPlayerStamina = PlayerData.MaxUpgradedStamina - PlayerData.MaxStaminaOneTimeAdd;
        public const string ArrowDataID = "ID_Arrow01";
        public const string WoodDataID = "ID_Wood01";
        public const string NornHomeSceneName = "NornHome";
        public const string FeedbackSceneName = "Feedback";
        public const ItemSave NullSave = null;
        public static readonly ItemSave[] EmptySave = new ItemSave[0];
    }
}

using TalneRex.Data;
using TalneRex.Manager;

namespace TalneRex
{
    public static class TalneRexExtension
    {
        public const int InventoryTabTypeCount = (int)InventoryTabType.Quest + 1;

        // The norn home and the feedback scene are special places; any other scene is the wilds.
        public static LocationData FindLocation(string inSceneName)
        {
            if (inSceneName == TalneRexConstants.NornHomeSceneName)
                return new NornHomeLocationData(inSceneName);
            return new LocationData(inSceneName == TalneRexConstants.FeedbackSceneName ? LocationType.Feedback : LocationType.Wilds, inSceneName);
        }

        // How many of the item one slot stacks, times the slots.
        public static int CurrentMaxStack(int inSlots, string inID)
        {
            SRItem record = StaticDataManager.GetItemData<SRItem>(inID);
            return inSlots * (record != null ? record.StackCount : 1);
        }
    }
}

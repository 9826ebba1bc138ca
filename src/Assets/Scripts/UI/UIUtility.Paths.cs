using TalneRex.Data;
using TalneRex.Manager;

namespace TalneRex.UI
{
    public partial class UIUtility
    {
        // Where the icon of the static data of that type and id loads from.
        public static string GetStaticDataTypePath(StaticDataType inType, string inID)
        {
            SRItem record = StaticDataManager.GetItemData<SRItem>(inID);
            return record != null && record.icon != null ? record.icon.resourcePath : null;
        }
    }
}

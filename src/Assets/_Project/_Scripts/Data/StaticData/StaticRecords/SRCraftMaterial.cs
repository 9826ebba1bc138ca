/*
 * An item record for a crafting material that adds only a rating to SRItem.
 */
using System.Runtime.CompilerServices;

namespace TalneRex.Data
{
    public class SRCraftMaterial : SRItem
    {
        public int rating;
    }
}

/*
 * Holds a chance together with a table of CountChance entries.
 */
namespace TalneRex.Data
{
    [System.Serializable]
    public class CountIndexArray
    {
        public float chance;
        public CountChance[] countChanceTable;
    }
}

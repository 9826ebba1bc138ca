/*
 * Declares an enum with no named members; only casts give it values.
 */
namespace TalneRex.AI
{
    public enum SlotType
    {
    }
}

/*
 * Difficulty levels; Undefined, at 0, is an unset field's value.
 */
namespace TalneRex.Data
{
    public enum Difficulty
    {
        Undefined,
        Veteran,
        Expert
    }
}

/*
 * Kinds of location; Invalid is 0, so an unset field reads Invalid.
 */
namespace TalneRex.Data
{
    public enum LocationType
    {
        Invalid,
        CaveName,
        Wilds,
        Special,
        Feedback
    }
}

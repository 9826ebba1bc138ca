/*
 * Kinds of control action, with None as the zero value.
 */
namespace TalneRex
{
    public enum ControlAction
    {
        None,
        UI,
        Secondary,
        General,
        Map,
        PhotoMode
    }
}

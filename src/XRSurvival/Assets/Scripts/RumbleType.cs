namespace TalneRex.Data.PublicEnum
{
    // Controller rumbles; each names a vibration setting.
    public enum RumbleType
    {
        BellPush
    }
}

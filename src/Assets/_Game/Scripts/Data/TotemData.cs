namespace TalneRex.Data
{
    public class TotemData
    {
        // How many totems the player has used, for every totem to read.
        public static int staticTotemUsedAmount;
    }
}

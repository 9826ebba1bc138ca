namespace TalneRex.Data
{
    // How far an item has been crafted up: its tier.
    public enum ManufactureStarStatusType
    {
        Recipe_Intact
    }
}

namespace TalneRex.Data
{
    /// <summary>
    /// The keys of the values an ItemSave holds.
    /// </summary>
    public static class SaveKeys
    {
        public const string DataID = "dataID";
    }
}

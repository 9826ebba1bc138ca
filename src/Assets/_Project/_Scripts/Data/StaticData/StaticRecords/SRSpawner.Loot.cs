namespace TalneRex.Data
{
    // A spawner used as a loot table (a chest's) goes by its record's name.
    public partial class SRSpawner
    {
        public string LootTableName => name;
    }
}

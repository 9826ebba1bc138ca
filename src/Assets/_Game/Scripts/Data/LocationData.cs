namespace TalneRex.Data
{
    // A place the player can be saved at: its kind and its scene name.
    public class LocationData
    {
        public LocationType Type;
        public string Name;

        public LocationData(LocationType inType, string inName)
        {
            Type = inType;
            Name = inName;
        }
    }

    public class NornHomeLocationData : LocationData
    {
        public NornHomeLocationData(string inName) : base(LocationType.Special, inName) { }
    }
}

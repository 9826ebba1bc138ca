namespace TalneRex.Data
{
    // Where the player is put back on load, see DataManager.Save.
    public partial class PlayerData
    {
        public TalneRex.Utility.LocationSystem _locationSystem = new TalneRex.Utility.LocationSystem();

        public TalneRex.Utility.LocationSystem LocationSystem { get { return _locationSystem; } }
    }
}

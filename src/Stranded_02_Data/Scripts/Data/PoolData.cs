namespace PoolNames
{
    // The prompt of a pickup, and the sound groups that play when a location is discovered.
    public static class PoolData
    {
        public const string PROMPT_PICKUP = "Pick up";
        public const string DISCOVER_LOCATION_STING_VARIATION = "DiscoverLocationSting";
        public const string DISCOVER_LOCATION_MUSIC_STING_VARIATION = "DiscoverLocationMusicSting";
    }
}

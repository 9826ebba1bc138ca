namespace TalneRex.Utility
{
    public static class Constant
    {
        // Seconds to wait for the platform's client to connect.
        public const float CONNECTION_LIMIT = 10f;

        /// <summary>
        /// Seconds shown as hours, minutes and seconds, e.g. 1:05:09.
        /// </summary>
        public static string FormatTimeInScreen(float inSeconds)
        {
            int total = inSeconds > 0f ? (int)inSeconds : 0;
            return $"{total / 3600}:{total / 60 % 60:00}:{total % 60:00}";
        }
    }
}

/*
 * Keeps the player's running counts and pushes them to the platform's achievement stats, each
 * under a name that matches its field.
 */
using System;
using TalneRex.Manager;

// The counts that the platform's achievements follow.
public partial class Player
{
    [Serializable]
    public class CharacterAttributes
    {
        public int Kills;
        public int SuccessfulCamps;
        public int Whittles;
        public float ManaFilled;
        public float ManaDrained;

        /// <summary>
        /// Sends all five stats on every call, changed or not.
        /// </summary>
        public void UpdateStats(DLCManager inPlatform)
        {
            inPlatform.SetAchievementStat("Kills", Kills);
            inPlatform.SetAchievementStat("SuccessfulCamps", SuccessfulCamps);
            inPlatform.SetAchievementStat("Whittles", Whittles);
            // The float totals are truncated toward zero: 12.9 goes as 12 and -0.5 as 0.
            inPlatform.SetAchievementStat("ManaFilled", (int)ManaFilled);
            inPlatform.SetAchievementStat("ManaDrained", (int)ManaDrained);
        }
    }

    public CharacterAttributes MyCharacterAttributes = new CharacterAttributes();

    // Hands the counts that the achievements follow to the platform.
    public void SteamAchievements()
    {
        // Goes through DLCManager.Instance, so that instance must exist before this is called.
        MyCharacterAttributes.UpdateStats(DLCManager.Instance);
    }
}

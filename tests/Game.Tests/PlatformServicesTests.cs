using LedCSharp;
using TalneRex.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlatformServicesTests : EngineTest
    {
        [Fact]
        public void KeyboardLightsTheCampfireOnceTheLedSdkIsUp()
        {
            var led = Make<LedControl>();
            // The colour components 1, 0.5 and 0.1 are sent to the SDK as percentages 100, 50 and
            // 10.
            led.campfire = new Color(1f, 0.5f, 0.1f);
            Assert.False(led.LogitechInit);
            // The SDK is not up at first, but must be after 2.1 s of frames. The campfire calls
            // are only made after that point.
            EngineLoop.RunSeconds(2.1f);
            Assert.True(led.LogitechInit);

            led.EnterCampfire();
            Assert.Equal((100, 50, 10), LedCSharp_1_0.Lighting);
            led.ExitCampfire();
            Assert.Equal((0, 0, 0), LedCSharp_1_0.Lighting);
        }

        // An achievement asks for the DLC manager, which no scene holds: made then, it sets itself up and, with no Steam running, owns nothing.
        [Fact]
        public void TheDlcManagerMadeOnFirstAskRunsAndOwnsNothingWithoutSteam()
        {
            var exceptions = LoggedExceptions();

            TalneRex.Achievements.AchievementManager.WriteAchievement(TalneRex.Achievements.AchievementManager.SLOW_MOTION);
            // One second of frames lets the freshly made manager set itself up. Every exception
            // logged in that time would show up in `exceptions`.
            EngineLoop.RunSeconds(1f);

            Assert.Empty(exceptions);
            Assert.NotNull(DLCManager.Instance._steamClient);
            Assert.False(DLCManager.Instance.HasDLC(DLCManager.DLC.RavenPack));
        }
    }
}

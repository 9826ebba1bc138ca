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
            led.campfire = new Color(1f, 0.5f, 0.1f);
            Assert.False(led.LogitechInit);
            EngineLoop.RunSeconds(2.1f);
            Assert.True(led.LogitechInit);

            led.EnterCampfire();
            Assert.Equal((100, 50, 10), LedCSharp_1_0.Lighting);
            led.ExitCampfire();
            Assert.Equal((0, 0, 0), LedCSharp_1_0.Lighting);
        }
    }
}

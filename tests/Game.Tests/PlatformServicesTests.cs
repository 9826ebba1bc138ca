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

        [Fact]
        public void AmbientVibrationSwitchesOnlyWhenItsTagChanges()
        {
            var go = new GameObject("Vibration");
            go.SetActive(false);
            var manager = go.AddComponent<VibrationManager>();
            manager.settings = new[]
            {
                new VibrationManager.VibrationSetting { name = "WindLow" },
                new VibrationManager.VibrationSetting { name = "WindHigh" },
            };
            go.SetActive(true);

            var ambient = new VibrationManager.ActiveVibration { vibrationTag = "WindLow" };
            manager.ChangeActiveVibration(ambient);
            manager.ChangeActiveVibration(ambient);
            EngineLoop.Step();
            Assert.Single(manager._active);
            Assert.Equal("WindLow", manager._active[0].Setting.name);

            ambient.vibrationTag = "WindHigh";
            manager.ChangeActiveVibration(ambient);
            Assert.Single(manager._active);
            Assert.Equal("WindHigh", manager._active[0].Setting.name);
            Assert.Same(ambient, manager._nextLevel);
        }
    }
}

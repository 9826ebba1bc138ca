/*
 * Checks the rapid-tap quick-time event made by `QuickTimeEventManager`. The helper feeds the
 * "Tap" axis frame by frame into an event whose callback fills a bar clamped to 0..1, then ends
 * the event and steps once more. A second test checks that starting an event can slow time and
 * that ending it restores the scale.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class QuickTimeEventTests : EngineTest
    {
        // Taps the "Tap" axis every pressEvery frames; the struggle is won once the taps fill the bar within two seconds.
        static bool RapidTapWon(QuickTimeEventManager manager, int pressEvery)
        {
            float bar = 0;
            // Each reported value is added to the bar and clamped with `Clamp01`, so the bar never
            // passes 1 and the loop can stop as soon as it reaches 1.
            RapidTapInput tap = manager.CreateRapidTapEvent(0.05f, "Tap", v => bar = Mathf.Clamp01(bar + v));
            tap.Begin();
            for (int frame = 0; frame < 120 && bar < 1; frame++)
            {
                // With `pressEvery` 1 the axis is held every frame. With 4 it is down one frame in
                // four, e.g. frames 0, 4 and 8.
                Input.SetAxis("Tap", frame % pressEvery == 0 ? 1 : 0);
                EngineLoop.Step();
            }
            // The axis is released, the event ended and one more frame stepped, so nothing leaks
            // into the next call on the same manager.
            Input.SetAxis("Tap", 0);
            tap.End();
            EngineLoop.Step();
            return bar >= 1;
        }

        [Fact]
        public void RapidTapIsWonByEnoughPressesAndLostByTooFew()
        {
            var manager = Make<QuickTimeEventManager>();
            // With a regain increment of 0.5, tapping every frame must fill the bar, while tapping
            // every fourth frame must not.
            manager.rapidTap.regainTimeIncrement = 0.5f;
            Assert.True(RapidTapWon(manager, 1));
            Assert.False(RapidTapWon(manager, 4));
        }

        [Fact]
        public void ARapidTapSlowsTimeAndEndingRestoresIt()
        {
            var manager = Make<QuickTimeEventManager>();
            manager.rapidTap.slowTimeOnFirst = true;
            manager.rapidTap.slowTimeToScale = 0.5f;

            RapidTapInput first = manager.CreateRapidTapEvent(0.1f, "Tap", null);
            // `Begin` must apply the 0.5 time scale at once, without a frame. After `End`, one
            // frame must bring it back to 1.
            first.Begin();
            Assert.Equal(0.5f, Time.timeScale);
            first.End();
            EngineLoop.Step();
            Assert.Equal(1f, Time.timeScale);
        }
    }
}

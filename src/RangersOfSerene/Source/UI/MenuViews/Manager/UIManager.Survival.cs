// How far the hunger and exhaustion muffle the game's sound (0 to 100), as the survival stats report them,
// the charge bar shown while a timed ability is in use, how full the pendulum boost slider is (0 to 1) and the glide crosshair.
public partial class UIManager
{
    // The crosshair shown while gliding, drawn for the tier of the sail cloth.
    public class GlidingCrosshair
    {
        public int tier;

        public void SetTier(int inTier) { tier = inTier; }
    }

    public GlidingCrosshair glidingCrosshair = new GlidingCrosshair();
    public int _hungerAudioReverb;
    public int _exhaustionAudioReverb;
    public bool _chargeBarShown;
    public float PendulumBoostSliderFiller;

    public void ToggleChargeBar(bool isUsing) { _chargeBarShown = isUsing; }

    public void UpdateHungerAudioReverb(int inHunger) { _hungerAudioReverb = inHunger; }

    public void UpdateExhaustionAudioReverb(int inExhaustion) { _exhaustionAudioReverb = inExhaustion; }
}

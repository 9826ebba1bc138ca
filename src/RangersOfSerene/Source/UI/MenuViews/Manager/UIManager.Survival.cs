// How far the hunger and exhaustion muffle the game's sound (0 to 100), as the survival stats report them,
// and the charge bar shown while a timed ability is in use.
public partial class UIManager
{
    public int _hungerAudioReverb;
    public int _exhaustionAudioReverb;
    public bool _chargeBarShown;

    public void ToggleChargeBar(bool isUsing) { _chargeBarShown = isUsing; }

    public void UpdateHungerAudioReverb(int inHunger) { _hungerAudioReverb = inHunger; }

    public void UpdateExhaustionAudioReverb(int inExhaustion) { _exhaustionAudioReverb = inExhaustion; }
}

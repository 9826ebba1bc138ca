// How far the hunger and exhaustion muffle the game's sound (0 to 100), as the survival stats report them.
public partial class UIManager
{
    public int _hungerAudioReverb;
    public int _exhaustionAudioReverb;

    public void UpdateHungerAudioReverb(int inHunger) { _hungerAudioReverb = inHunger; }

    public void UpdateExhaustionAudioReverb(int inExhaustion) { _exhaustionAudioReverb = inExhaustion; }
}

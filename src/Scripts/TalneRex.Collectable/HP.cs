using System.Collections.Generic;

namespace TalneRex.Collectable
{
    // Which of the pointers to collectables an effect belongs to.
    public enum EffectTarget
    {
        BothArrow
    }

    // The visual effects that point the player to collectables, by the pointer they belong to.
    public class VisualEffects
    {
        public Dictionary<EffectTarget, List<EffectController>> _playing = new Dictionary<EffectTarget, List<EffectController>>();

        public void StopVisualEffects(EffectTarget inTarget)
        {
            List<EffectController> playing;
            if (!_playing.TryGetValue(inTarget, out playing))
                return;
            foreach (EffectController effect in playing)
            {
                if (effect != null)
                    effect.Stop();
            }
            playing.Clear();
        }
    }

    public static class HP
    {
        public static readonly VisualEffects effects = new VisualEffects();
    }
}

/*
 * Both entry points do nothing unless adaptive triggers are on: a one-shot overwrites the stored
 * params and adds the frame's delta to its timer, while a static effect is built from a setting
 * and a strength and given its duration when it is queued.
 */
namespace TalneRex.Manager
{
    // Adaptive trigger effects, kept for the controller only while its triggers can play them (AdaptiveTrigger).
    public partial class VibrationManager
    {
        public class StaticEffect
        {
            public VibrationSetting setting;
            public float strength;
            public float duration;
        }

        public TriggerEffectParams _oneShotTrigger;
        public float _oneShotTime;
        /// <summary>
        /// Static, so it is one slot shared by all instances: each queued effect replaces the
        /// previous one.
        /// </summary>
        public static StaticEffect _staticEffect;

        public void HandleOneShot(TriggerEffectParams inParams, float inDeltaTime)
        {
            if (!_adaptiveTrigger)
                return;
            _oneShotTrigger = inParams;
            // The time keeps adding up across calls and is not reset here, even when the params
            // change.
            _oneShotTime += inDeltaTime;
        }

        // The vibration setting of that name.
        public static VibrationSetting GetCustomTrigger(string inName)
        {
            VibrationSetting setting = null;
            if (inst != null && inst._settings != null)
                inst._settings.TryGetValue(inName, out setting);
            return setting;
        }

        public static StaticEffect CreateTrigger(VibrationSetting inSetting, float inStrength)
        {
            return new StaticEffect { setting = inSetting, strength = inStrength };
        }

        public static void QueueStaticEffect(float inDuration, StaticEffect inEffect)
        {
            if (inst == null || !inst._adaptiveTrigger || inEffect.setting == null)
                return;
            inEffect.duration = inDuration;
            _staticEffect = inEffect;
        }
    }
}

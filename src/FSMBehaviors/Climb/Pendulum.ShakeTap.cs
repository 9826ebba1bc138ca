/*
 * Handles a shake tap while hanging. ShakeTap refuses taps inside the ignore window or too soon
 * after the last shake. Otherwise it computes a grip gain, lowered by the share already added, and
 * reports whether that gain would fill the grip. ProcessShakeTapResult then applies the stored
 * gain, so it must follow ShakeTap.
 */
using UnityEngine;

// Shaking to regain the grip while hanging: each shake gives grip back, less the more the shakes before it gave.
public partial class PendulumBehavior
{
    public enum ShakeTapResult
    {
        Ignored,
        TooSoon,
        Shaken,
        Regained
    }

    [Tooltip("When set, leaving the pendulum brings the climbable's shake tap almost off its cooldown")]
    public bool fasterShakeResponse;
    [Tooltip("Grip (0 to 1) one shake gives back at most")]
    public float shakeTapGripGain = 0.15f;

    public float _lastShakeTime = float.NegativeInfinity;
    public float _lastShakeGain;

    public Vector3 GetFootPosition()
    {
        return _player.m_lowestFootMarkerPosition;
    }

    public ShakeTapResult ShakeTap()
    {
        if (Time.time < _ignoreShakeTap)
            return ShakeTapResult.Ignored;
        if (Time.time - _lastShakeTime < _player.m_defaultMinimumTimeBetweenShakes)
            return ShakeTapResult.TooSoon;

        _lastShakeTime = Time.time;
        // For example, a gain of 0.15, a multiplier of 1 and a weight of 0.4 give 0.15 x 0.6 =
        // 0.09, and the weight becomes 0.49, so the next shake gives less.
        _lastShakeGain = shakeTapGripGain * _player.ShakeTapGtmpMultiplier(_player.m_gtmp) * (1f - _player.m_lastShakeTapAdditionWeight);
        // The weight is capped at 1, and at that weight further shakes give nothing.
        _player.m_lastShakeTapAdditionWeight = Mathf.Min(1f, _player.m_lastShakeTapAdditionWeight + _lastShakeGain);

        Player.StaminaRecoverer grip = _player.m_grabHoldStaminaRecoverer;
        // Regained only means the gain would reach the maximum; grip itself is not changed here.
        return grip.currentStamina + _lastShakeGain >= grip.maxStamina ? ShakeTapResult.Regained : ShakeTapResult.Shaken;
    }

    public void ProcessShakeTapResult(ShakeTapResult inResult)
    {
        if (inResult != ShakeTapResult.Shaken && inResult != ShakeTapResult.Regained)
            return;

        Player.StaminaRecoverer grip = _player.m_grabHoldStaminaRecoverer;
        // Grip is capped at its maximum, and the bump prompt counter and the regain timer advance
        // on each applied shake.
        grip.currentStamina = Mathf.Min(grip.maxStamina, grip.currentStamina + _lastShakeGain);
        _player.m_bumpPromptStickStick++;
        if (_shakeTapRegain != null)
            _shakeTapRegain.ResetTimer();
    }
}

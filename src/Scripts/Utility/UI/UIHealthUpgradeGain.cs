/*
 * Plays a health-upgrade animation as a chain of steps, where each step is started by the
 * completion of a tween in the step before it. UpgradeHealth scales and tints the icon.
 * ScaleUpCompleteStartFill raises the health bar's _Counter. FinishFillPlayGlow fades
 * _GlowStrength to zero. ColorFadeOutCompleteScaleDown blends the icon toward the bar's colors and
 * shrinks it. SequenceComplete grants the health. The object must stay active for the whole chain,
 * and it deactivates itself at the end.
 */
using DG.Tweening;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.UI;

public class UIHealthUpgradeGain : MonoBehaviour
{
    public RectTransform thisRectTransform;
    public Image healthUpgradeImage;
    public Vector3 fullScaleSize;
    public Ease scaleEase;
    public Ease colorEase;
    public Ease alphaEase;
    public float scaleUpTime;
    public float fadeOutHighlightTime;
    public float scaleDownTime;
    public Color upgradeGainHighlightColor;
    public Gradient upgradeDoneGradient;
    public float fillFullTime;
    public Ease fillEase;
    public float glowFadeOutTime;
    public Color glowFullColor;
    public Color glowDoneColor;
    public Ease glowEase;
    public PoolNames.PoolManagerObj staminaUpgradePlayerEffect;
    public PoolNames.MasterAudioSound staminaGainSound;
    public PoolNames.MasterAudioSound staminaFillFinishSound;

    public Player _player;

    #region Member_Get

    public Player Player
    {
        get
        {
            // Player.Instance is looked up once and cached.
            if (_player == null)
                _player = Player.Instance;
            return _player;
        }
    }

    #endregion

    public void UpgradeHealth()
    {
        gameObject.SetActive(true);

        // The upgrade is counted when the sequence starts, before any health is added.
        Player.CachedPlayerAbility.healthUpgradeTimes++;

        // The scale-up lasts only a hundredth of scaleUpTime while the tint uses all of it; with
        // scaleUpTime 2, the fill starts after 0.02 seconds while the tint still runs.
        healthUpgradeImage.transform.DOScale(fullScaleSize, scaleUpTime / 100f).SetEase(scaleEase).OnComplete(ScaleUpCompleteStartFill);
        healthUpgradeImage.DOColor(upgradeGainHighlightColor, scaleUpTime).SetEase(colorEase);

        Player.StatBurnIcon.HighlightHealth(scaleUpTime + fadeOutHighlightTime + fillFullTime);
        Player.AddStaminaHealth.PopulateHealth(staminaUpgradePlayerEffect,
            2f,
            1f);

        AudioManager.Instance.PlayOneShot(staminaGainSound, Player.transform.position, 2f);
    }

    // Fill circle and when finish
    public void ScaleUpCompleteStartFill()
    {
        Player.UIStatsDisplay.healthUi.AnimateGainHealthHighlight(scaleUpTime + fadeOutHighlightTime + fillFullTime + scaleDownTime);

        float _t = 0f;
        // The target is one step of 0.125 above the current _Counter value.
        float to = Player.UIStatsDisplay.healthUi.healthBarRenderer.material.GetFloat("_Counter") + 0.125f;
        DOTween.To(() => _t, x => { _t = x; }, 1f, fillFullTime).SetEase(fillEase).OnUpdate(() =>
            {
                // Each update lerps from the current _Counter rather than from a fixed start, so
                // the steps compound; an eased t of 0.5 moves the counter half of the remaining
                // gap on that update.
                Player.UIStatsDisplay.healthUi.healthBarRenderer.material.SetFloat("_Counter", Mathf.Lerp(Player.UIStatsDisplay.healthUi.healthBarRenderer.material.GetFloat("_Counter"), to, fillEase.Evaluate(_t)));
            }).OnComplete(FinishFillPlayGlow);
    }

    // Just the play glow then fade out then start scale everything down
    public void FinishFillPlayGlow()
    {
        AudioManager.Instance.PlayOneShot(staminaFillFinishSound, Player.transform.position, 2f);

        float _tx = 0f;
        // The starting glow is captured once, so the fade lerps from that value down to zero.
        float fromx = Player.UIStatsDisplay.healthUi.healthBarRenderer.material.GetFloat("_GlowStrength");
        DOTween.To(() => _tx, x => { _tx = x; }, 1f, glowFadeOutTime).SetEase(glowEase).OnUpdate(() =>
        {
            Player.UIStatsDisplay.healthUi.healthBarRenderer.material.SetFloat("_GlowStrength", Mathf.Lerp(fromx, 0f, glowEase.Evaluate(_tx)));
        }).OnComplete(ColorFadeOutCompleteScaleDown);
    }

    // After fading out, highlight start color fade
    public void ColorFadeOutCompleteScaleDown()
    {
        GradientColorKey[] colorKeys = upgradeDoneGradient.colorKeys;
        // The first two gradient keys are overwritten with the bar's stream and fill colors, so
        // the gradient needs at least two keys.
        colorKeys[0].color = Player.UIStatsDisplay.healthUi.healthBarRenderer.material.GetColor("_StreamColor");
        colorKeys[1].color = Player.UIStatsDisplay.healthUi.healthBarRenderer.material.GetColor("_FillColor");
        upgradeDoneGradient.colorKeys = colorKeys;
        healthUpgradeImage.DOColor(upgradeDoneGradient, scaleDownTime).SetEase(colorEase).OnComplete(SequenceComplete);

        healthUpgradeImage.transform.DOScale(Vector3.one, scaleDownTime).SetEase(scaleEase);
    }

    // Whole thing complete
    public void SequenceComplete()
    {
        // Any fire on the player is put out before one health is added.
        if (Player.GetFire().OnFire)
            Player.GetFire().PutOutFire();
        Player.AddHealth(1f, false, OnAddingHealthType.HealthUpgrade);

        gameObject.SetActive(false);
    }
}

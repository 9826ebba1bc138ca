/*
 * Plays a stamina-upgrade animation as a chain of steps, where each step is started by the
 * completion of one tween in the step before it. UpgradeStamina tints the outer ring and grows its
 * radius and both outer-ring X scales toward max stamina in ring units. ScaleUpCompleteStartFill
 * moves the main ring's radius toward the current-to-max stamina ratio. FinishFillPlayGlow fades
 * the main ring's glow to zero. ColorFadeOutCompleteScaleDown blends the outer ring color and
 * returns every size to 1. SequenceComplete adds stamina and deactivates the object.
 */
using DG.Tweening;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.UI;

public class UIStaminaUpgradeGain : MonoBehaviour
{
    public RectTransform thisRectTransform;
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
    public Renderer outsideRingRenderer;
    public WheelMesh outsideRingWheelMesh;
    public WheelMesh outsideRingActualBackgroundWheelMesh;
    public PoolNames.PoolManagerObj staminaUpgradePlayerEffect;
    public PoolNames.MasterAudioSound staminaGainSound;
    public PoolNames.MasterAudioSound staminaFillFinishSound;

    public Player _player;

    #region Member_Get

    public Player Player
    {
        get
        {
            if (_player == null)
                _player = Player.Instance;
            return _player;
        }
    }

    #endregion

    public void UpgradeStamina()
    {
        gameObject.SetActive(true);

        // The upgrade is counted when the sequence starts.
        Player.CachedPlayerAbility.staminaUpgradeTimes++;

        outsideRingRenderer.material.SetColor("_MainColor", upgradeGainHighlightColor);
        // Radius and scale are tweened through local copies, which each setter pushes to the wheel
        // mesh or transform.
        float fromScaleY = outsideRingWheelMesh.radius;
        float fromScaleX = outsideRingWheelMesh.transform.localScale.x;
        // The target is max stamina in ring units and is never below 1: with an increment of 0.01
        // and a max of 150 it is 1.5, and with a max of 80 it stays 1. This tween lasts
        // scaleUpTime/100, and its completion starts the fill.
        DOTween.To(() => fromScaleY, x => { fromScaleY = x; UIManager.Instance.UpdateMaterialWheelMesh(outsideRingWheelMesh, fromScaleY); }, (Mathf.Max(1f / TalneRex.Tweak.playerStats.stamina.overrideIncrement, Player.CacheMaxStamina)) / ((1f / TalneRex.Tweak.playerStats.stamina.overrideIncrement)), scaleUpTime / 100f).SetEase(scaleEase).OnComplete(ScaleUpCompleteStartFill);
        // The outer ring's X scale goes to the same target while its Y and Z are kept; this tween
        // does not drive the next step.
        DOTween.To(() => fromScaleX, x => { fromScaleX = x; outsideRingWheelMesh.transform.localScale = new Vector3(x, outsideRingWheelMesh.transform.localScale.y, outsideRingWheelMesh.transform.localScale.z); }, (Mathf.Max(1f / TalneRex.Tweak.playerStats.stamina.overrideIncrement, Player.CacheMaxStamina)) / ((1f / TalneRex.Tweak.playerStats.stamina.overrideIncrement)), scaleUpTime / 100f).SetEase(scaleEase);
        float fromTransform = outsideRingActualBackgroundWheelMesh.transform.localScale.x;
        DOTween.To(() => fromTransform, x => { fromTransform = x; outsideRingActualBackgroundWheelMesh.transform.localScale = new Vector3(x, outsideRingActualBackgroundWheelMesh.transform.localScale.y, outsideRingActualBackgroundWheelMesh.transform.localScale.z); }, (Mathf.Max(1f / TalneRex.Tweak.playerStats.stamina.overrideIncrement, Player.CacheMaxStamina)) / ((1f / TalneRex.Tweak.playerStats.stamina.overrideIncrement)), scaleUpTime / 100f).SetEase(scaleEase);

        // The highlight covers the scale-up, highlight fade-out and fill times added together.
        Player.StatBurnIcon.HighlightStamina(scaleUpTime + fadeOutHighlightTime + fillFullTime);
        Player.AddStaminaHealth.PopulateStamina(staminaUpgradePlayerEffect,
            2f,
            1f);

        AudioManager.Instance.PlayOneShot(staminaGainSound, Player.transform.position, 2f);
    }

    // Fill circle and when finish
    public void ScaleUpCompleteStartFill()
    {
        Player.UIStatsDisplay.staminaUi.AnimateGainStaminaHighlight(scaleUpTime + fadeOutHighlightTime + fillFullTime + scaleDownTime);

        float _t = 0f;
        // The fill target is the fraction of max stamina, so 60 of 120 gives 0.5.
        float to = Player.CurrentStamina / Player.CacheMaxStamina;
        DOTween.To(() => _t, x => { _t = x; }, 1f, fillFullTime).SetEase(fillEase).OnUpdate(() =>
        {
            // The main ring's radius is read on each update as the lerp start, with the eased t as
            // the blend toward the target.
            UIManager.Instance.UpdateMaterialWheelMesh(Player.UIStatsDisplay.staminaUi.mainRingWheelMesh, Mathf.Lerp(Player.UIStatsDisplay.staminaUi.mainRingWheelMesh.radius, to, fillEase.Evaluate(_t)));
        }).OnComplete(FinishFillPlayGlow);
    }

    // Just the play glow then fade out then start scale everything down
    public void FinishFillPlayGlow()
    {
        AudioManager.Instance.PlayOneShot(staminaFillFinishSound, Player.transform.position, 2f);

        float _tx = 0f;
        float fromx = Player.UIStatsDisplay.staminaUi.mainRingRenderer.material.GetFloat("_GlowStrength");
        DOTween.To(() => _tx, x => 
        {
            _tx = x;
            // The glow is written inside the setter, lerping from the value captured before the
            // tween began.
            Player.UIStatsDisplay.staminaUi.mainRingRenderer.material.SetFloat("_GlowStrength", Mathf.Lerp(fromx, 0f, glowEase.Evaluate(_tx)));
        }, 1f, glowFadeOutTime).SetEase(glowEase).OnComplete(ColorFadeOutCompleteScaleDown);
    }

    // After fading out, highlight start color fade
    public void ColorFadeOutCompleteScaleDown()
    {
        GradientColorKey[] colorKeys = upgradeDoneGradient.colorKeys;
        // The first two gradient keys are overwritten with the main ring's stream and fill colors,
        // so the gradient needs at least two keys.
        colorKeys[0].color = Player.UIStatsDisplay.staminaUi.mainRingRenderer.material.GetColor("_StreamColor");
        colorKeys[1].color = Player.UIStatsDisplay.staminaUi.mainRingRenderer.material.GetColor("_FillColor");
        upgradeDoneGradient.colorKeys = colorKeys;
        // Only this color tween's completion ends the sequence; the shrink tweens run alongside it
        // over the same scaleDownTime.
        outsideRingRenderer.material.DOColor(upgradeDoneGradient, scaleDownTime).SetEase(colorEase).OnComplete(SequenceComplete);

        float fromScaleY = outsideRingWheelMesh.radius;
        // The radius and both X scales return to 1.
        DOTween.To(() => fromScaleY, x => { fromScaleY = x; UIManager.Instance.UpdateMaterialWheelMesh(outsideRingWheelMesh, fromScaleY); }, 1f, scaleDownTime).SetEase(scaleEase);
        float fromScaleX = outsideRingWheelMesh.transform.localScale.x;
        DOTween.To(() => fromScaleX, x => { fromScaleX = x; outsideRingWheelMesh.transform.localScale = new Vector3(x, outsideRingWheelMesh.transform.localScale.y, outsideRingWheelMesh.transform.localScale.z); }, 1f, scaleDownTime).SetEase(scaleEase);
        float fromTransform = outsideRingActualBackgroundWheelMesh.transform.localScale.x;
        DOTween.To(() => fromTransform, x => { fromTransform = x; outsideRingActualBackgroundWheelMesh.transform.localScale = new Vector3(x, outsideRingActualBackgroundWheelMesh.transform.localScale.y, outsideRingActualBackgroundWheelMesh.transform.localScale.z); }, 1f, scaleDownTime).SetEase(scaleEase);
    }

    // Whole thing complete
    public void SequenceComplete()
    {
        // A full max stamina's worth is added when the sequence finishes.
        Player.AddStamina(Player.CacheMaxStamina, false, false, OnAddingStaminaType.Upgrade);

        gameObject.SetActive(false);
    }
}

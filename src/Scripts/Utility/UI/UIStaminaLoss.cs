/*
 * Shows a shrinking loss segment on three stamina rings. LoseStamina adds to a loss amount that is
 * capped at one full ring. Update draws each ring, drains the loss at 2 units per unscaled second,
 * and redraws the segment sitting above current stamina. It also saves the values it drew and
 * schedules a redraw at the end of the frame. While current stamina is below safeStamina, nothing
 * is drawn and nothing drains.
 */
using TalneRex.Manager;
using System.Collections;
using UnityEngine;

public class UIStaminaLoss : MonoBehaviour
{
    public float fadeOutSpeed;
    public Color fullColor;
    public Renderer mainRingRenderer;
    public WheelMesh mainRingWheelMesh;
    public Renderer outsideRingRenderer;
    public WheelMesh outsideRingWheelMesh;
    public Renderer oneTimeRingRenderer;
    public WheelMesh oneTimeRingWheelMesh;

    public Player _player;
    public float _lossAmount;
    public float _prevStamina;
    public float _prevStaminaOneTimeAdd;
    public Coroutine _endOfFrameUpdate;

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

    public void LoseStamina(float amount)
    {
        _lossAmount += amount;
        // One ring is 1/overrideIncrement units, which is 100 when the increment is 0.01, so the
        // loss can never exceed a full ring.
        if (_lossAmount > (1f / TalneRex.Tweak.playerStats.stamina.overrideIncrement))
            _lossAmount = (1f / TalneRex.Tweak.playerStats.stamina.overrideIncrement);
    }

    public IEnumerator UpdateAtEndOfFrame()
    {
        // Redraws after the frame's other updates, using the main and one-time values saved in
        // Update rather than the live stamina.
        yield return new WaitForEndOfFrame();
        UpdateStaminaImage(mainRingRenderer, mainRingWheelMesh, _prevStamina, _lossAmount);
        UpdateStaminaImage(outsideRingRenderer, outsideRingWheelMesh, Player.CacheMaxStamina, _lossAmount);
        UpdateStaminaImage(oneTimeRingRenderer, oneTimeRingWheelMesh, _prevStaminaOneTimeAdd, _lossAmount);
    }

    public void UpdateStaminaImage(Renderer renderer, WheelMesh wheelMesh, float current, float lossAmount)
    {
        //update material settings
        wheelMesh.amount.rangeStart = (current - lossAmount) / (1f / TalneRex.Tweak.playerStats.stamina.overrideIncrement);
        wheelMesh.amount.rangeEnd = current / (1f / TalneRex.Tweak.playerStats.stamina.overrideIncrement);

        // The segment fades toward clear as the loss grows, and becomes fully clear once the loss
        // reaches fadeOutSpeed.
        Color gainColor = Color.Lerp(fullColor, Color.clear, lossAmount / fadeOutSpeed);
        renderer.material.SetColor("_MainColor", gainColor);
        renderer.material.SetColor("_BackgroundColor", fullColor);
    }

    public void Update()
    {
        // Any end-of-frame redraw started earlier is stopped before this frame's drawing.
        if (_endOfFrameUpdate != null)
            StopCoroutine(_endOfFrameUpdate);
        // Below safeStamina the rings are left untouched and the loss is not drained.
        if (Player.CurrentStamina < TalneRex.Tweak.playerStats.stamina.safeStamina)
            return;
        UpdateStaminaImage(mainRingRenderer, mainRingWheelMesh, Player.CurrentStamina, _lossAmount);
        UpdateStaminaImage(outsideRingRenderer, outsideRingWheelMesh, Player.CacheMaxStamina, _lossAmount);
        UpdateStaminaImage(oneTimeRingRenderer, oneTimeRingWheelMesh, Player.StaminaTime, _lossAmount);
        // A negative loss is reset to zero; a positive loss drains, so 0.5 lasts 0.25 seconds.
        if (_lossAmount < 0f)
        {
            _lossAmount = 0f;
        }
        else if(_lossAmount > 0f)
        {
            _lossAmount -= (Time.unscaledDeltaTime * 2f);
            // The remaining loss is added back so the segment sits above current stamina and
            // shrinks toward it.
            UpdateStaminaImage(mainRingRenderer, mainRingWheelMesh, Player.CurrentStamina + _lossAmount, _lossAmount);
            UpdateStaminaImage(outsideRingRenderer, outsideRingWheelMesh, Player.CacheMaxStamina, _lossAmount);
            UpdateStaminaImage(oneTimeRingRenderer, oneTimeRingWheelMesh, Player.StaminaTime + _lossAmount, _lossAmount);
            _prevStamina = Player.CurrentStamina + _lossAmount;
            _prevStaminaOneTimeAdd = Player.StaminaTime + _lossAmount;
            _endOfFrameUpdate = StartCoroutine(UpdateAtEndOfFrame());
        }
    }
}

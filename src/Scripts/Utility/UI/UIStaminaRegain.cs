/*
 * While this component is enabled, it moves the start of two stamina rings down toward zero.
 * RegainStamina only enables the component. Each frame, Update lowers each ring's rangeStart by a
 * step, sets rangeEnd from the current value, and blends the main color toward fullColor. The
 * component turns itself off once the main ring's start reaches zero.
 */
using UnityEngine;

public class UIStaminaRegain : MonoBehaviour
{
    public float fadeOutSpeed;
    public Color fullColor;
    public Renderer mainRingRenderer;
    public WheelMesh mainRingWheelMesh;
    public Renderer outsideRingRenderer;
    public WheelMesh outsideRingWheelMesh;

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

    public void RegainStamina(float amount)
    {
        enabled = true;
    }

    public void UpdateStaminaImage(Renderer renderer, WheelMesh wheelMesh, float current, float gainAmount)
    {
        //update material settings
        if (wheelMesh.amount.rangeStart - gainAmount < 0f)
            gainAmount = wheelMesh.amount.rangeStart;

        // The step was capped above, so rangeStart lands exactly on zero rather than going below
        // it.
        wheelMesh.amount.rangeStart = wheelMesh.amount.rangeStart - gainAmount;
        wheelMesh.amount.rangeEnd = current / (1f / TalneRex.Tweak.playerStats.stamina.overrideIncrement);

        // The blend factor is scaled by the frame time, so each frame moves the color only part of
        // the way toward fullColor.
        Color gainColor = Color.Lerp(renderer.material.GetColor("_MainColor"), fullColor, ((wheelMesh.amount.rangeEnd / (1f / TalneRex.Tweak.playerStats.stamina.overrideIncrement)) / fadeOutSpeed) * Time.unscaledDeltaTime);
        renderer.material.SetColor("_MainColor", gainColor);
        renderer.material.SetColor("_BackgroundColor", fullColor);
        if(wheelMesh.amount.rangeStart <= 0f)
            enabled = false;
    }

    public void Update()
    {
        // The step is a tenth of the ring's range plus 0.006, capped at 0.03; a range of 0.1 gives
        // a step of 0.016.
        UpdateStaminaImage(mainRingRenderer, mainRingWheelMesh, Player.CurrentStamina, Mathf.Min(Mathf.Abs(mainRingWheelMesh.amount.rangeStart - mainRingWheelMesh.amount.rangeEnd) / 10f + 0.006f, 0.03f));
        UpdateStaminaImage(outsideRingRenderer, outsideRingWheelMesh, Player.CacheMaxStamina, Mathf.Min(Mathf.Abs(outsideRingWheelMesh.amount.rangeStart - outsideRingWheelMesh.amount.rangeEnd) / 10f + 0.006f, 0.03f));
        if (mainRingWheelMesh.amount.rangeStart == 0f)
            enabled = false;
    }
}

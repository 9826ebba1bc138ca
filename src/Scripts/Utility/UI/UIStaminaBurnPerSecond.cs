/*
 * Shows a short-lived burn highlight on three stamina rings and then destroys its own object.
 * BurnPerSecond adds to a running amount. Each frame, Update advances a timer. Until the timer
 * reaches fadeOutTime, UpdateStaminaImage sets each wheel's range from current minus that amount
 * up to current, in ring units. It also sets the colors and emission from the timer's fraction.
 */
using UnityEngine;

public class UIStaminaBurnPerSecond : MonoBehaviour
{
    public float fadeOutTime;
    public float fadeSpeed;
    public Color fullColor;
    public Color offColor;
    public Renderer mainRingRenderer;
    public WheelMesh mainRingWheelMesh;
    public Renderer outsideRingRenderer;
    public WheelMesh outsideRingWheelMesh;
    public Renderer oneTimeRingRenderer;
    public WheelMesh oneTimeRingWheelMesh;

    public float _curTime;
    public Player _player;
    public float _amount;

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

    public void BurnPerSecond(float amountPerSecond)
    {
        _amount += amountPerSecond;
    }

    public void UpdateStaminaImage(Renderer renderer, WheelMesh wheelMesh, float current)
    {
        //update material settings
        wheelMesh.amount.rangeStart = (current - _amount) / (1f / TalneRex.Tweak.playerStats.stamina.overrideIncrement);
        // Dividing by 1/overrideIncrement multiplies by overrideIncrement; with an increment of
        // 0.01, current 50 and amount 10, the range runs from 0.4 to 0.5.
        wheelMesh.amount.rangeEnd = current / (1f / TalneRex.Tweak.playerStats.stamina.overrideIncrement);

        // The color moves from offColor toward fullColor as _curTime approaches fadeOutTime, and
        // the emission gain rises toward 5.
        Color gainColor = Color.Lerp(offColor, fullColor, _curTime / fadeOutTime);
        renderer.material.SetColor("_MainColor", gainColor);
        renderer.material.SetColor("_BackgroundColor", offColor);
        renderer.material.SetFloat("_DontFollowAlpha", (_curTime / fadeOutTime));
        renderer.material.SetFloat("_EmissionGain", (_curTime / fadeOutTime) * 5f);
        // The emission color is read back and multiplied by _ZeroEmit on every call, so the factor
        // compounds across frames.
        Color emissiveColor = renderer.material.GetColor("_EmissionColor") * renderer.material.GetFloat("_ZeroEmit");
        renderer.material.SetColor("_EmissionColor", emissiveColor);
    }

    public void Update()
    {
        // fadeSpeed scales the timer; with fadeOutTime 1 and fadeSpeed 2, the object lasts about
        // half a second.
        _curTime += Time.unscaledDeltaTime * fadeSpeed;
        if (_curTime < fadeOutTime)
        {
            UpdateStaminaImage(mainRingRenderer, mainRingWheelMesh, Player.CurrentStamina);
            UpdateStaminaImage(outsideRingRenderer, outsideRingWheelMesh, Player.CacheMaxStamina);
            UpdateStaminaImage(oneTimeRingRenderer, oneTimeRingWheelMesh, Player.StaminaTime);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}

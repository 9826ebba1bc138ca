using TMPro;
using UnityEngine;

// The weapon wheel's count of the arrows the bow in hand holds.
public class MissileCounterSlot : MonoBehaviour
{
    public TextMeshProUGUI counterText;

    public void SetMissileCounterText()
    {
        RangeLogic bow = Player.Instance != null ? Player.Instance.GetComponentInChildren<RangeLogic>() : null;
        if (counterText != null && bow != null && bow._bow != null)
            counterText.text = bow._bow._ammoCount.ToString();
    }
}

using UnityEngine;

// The in-game HUD: the weapon wheels and the ammo counter of the weapon in hand.
public class UIHUD : MonoBehaviour
{
    public static UIHUD instance;

    public GameObject weaponWheelUIGO;
    public GameObject bowWheel;
    public GameObject _shownWheel;

    public void Awake()
    {
        instance = this;
    }

    public void ShowWheel(GameObject inWheel)
    {
        if (_shownWheel != null && _shownWheel != inWheel)
            _shownWheel.SetActive(false);
        _shownWheel = inWheel;
        if (inWheel != null)
            inWheel.SetActive(true);
    }
}

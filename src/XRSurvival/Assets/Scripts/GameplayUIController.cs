/*
 * Holds a lazily found or created HUD controller and its crosshair toggle.
 */
using UnityEngine;

// The gameplay HUD; the crosshair shown while a ranged weapon aims.
public class GameplayUIController : MonoBehaviour
{
    [System.Serializable]
    public class CrosshairDisplayer
    {
        public GameObject crosshair;
        public bool onAimDisableAnimation;
        public bool _displayed;

        public void DisplayCrosshair(bool inDisplay)
        {
            // The shown state is recorded even when no crosshair object is assigned, so callers
            // can read it either way.
            _displayed = inDisplay;
            if (crosshair != null)
                crosshair.SetActive(inDisplay);
        }
    }

    public static GameplayUIController _instance;

    public CrosshairDisplayer crosshairDisplayer = new CrosshairDisplayer();

    public static GameplayUIController Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<GameplayUIController>() ?? new GameObject("GameplayUIController").AddComponent<GameplayUIController>();
            return _instance;
        }
    }
}

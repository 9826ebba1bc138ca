/*
 * Keeps the overlay's UI references in one scene instance, published through a static field when
 * it wakes, and turns the debug window on and off.
 */
using UnityEngine;
using UnityEngine.UI;

// The debug overlay: the survival sliders and texts, health fills and the boss name.
public class GameGUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it stays null until a GameGUI wakes, and the last one to wake replaces any
    /// earlier one.
    /// </summary>
    public static GameGUI Instance;

    public GameObject debugWindow;
    public bool sDebugVisible;
    public Text bossNameText;
    public Slider temperatureSlider;
    public Slider hungerSlider;
    public Slider exhaustionSlider;
    public Text temperatureText;
    public Text hungerText;
    public Text exhaustionText;
    public Text healthText;
    public Image healthFill;
    public Image baseHealthFill;
    public Text AttackPower;
    public Text rpmNumber;
    public Text rpmText;

    public void Awake()
    {
        Instance = this;
    }

    public void ToggleDebugWindow()
    {
        // The flag flips even when no window is set, and the window's active state only follows it
        // on a toggle.
        sDebugVisible = !sDebugVisible;
        if (debugWindow != null)
            debugWindow.SetActive(sDebugVisible);
    }
}

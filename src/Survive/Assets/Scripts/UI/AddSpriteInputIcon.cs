/*
 * Registers an input icon for one control action on a UI Image with the shared InputIconManager in
 * Start, and removes it on destroy.
 */
using InControl;
using UnityEngine;
using UnityEngine.UI;

public class AddSpriteInputIcon : MonoBehaviour
{
    [Tooltip("What's the action we want to show the input")]
    public TalneRex.ControlAction controlAction;
    public Image targetImage;
    [Tooltip("Enable this icon when use keyboard and mouse")]
    public bool enableKeyboardMouse;
    [Tooltip("Enable this icon when use controller")]
    public bool enableController;

    public InputIconManager.InputIcon _inputIcon;
    
    public void Start()
    {
        _inputIcon = InputIconManager.Inst.AddInputIcon(controlAction, null, targetImage, enableKeyboardMouse, enableController);
    }

    public void OnDestroy()
    {
        // Removal runs whether or not the component is enabled, and passes the handle returned in
        // Start.
        InputIconManager.Inst.RemoveInputIcon(_inputIcon);
    }
}

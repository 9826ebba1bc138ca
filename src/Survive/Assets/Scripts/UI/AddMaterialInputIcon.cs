/*
 * Registers an input icon for one control action on a renderer with the shared InputIconManager in
 * Start, and unregisters it on destroy. The flags choose keyboard and mouse, controller, or both.
 */
using InControl;
using UnityEngine;

public class AddMaterialInputIcon : MonoBehaviour
{
    [Tooltip("What's the action we want to show the input")]
    public TalneRex.ControlAction controlAction;
    public Renderer targetRenderer;
    [Tooltip("Enable this icon when use keyboard and mouse")]
    public bool enableKeyboardMouse;
    [Tooltip("Enable this icon when use controller")]
    public bool enableController;

    public InputIconManager.InputIcon _inputIcon;

    public void Start()
    {
        _inputIcon = InputIconManager.Inst.AddInputIcon(controlAction, targetRenderer, null, enableKeyboardMouse, enableController);
    }

    public void OnDestroy()
    {
        // If the component is disabled when destroyed, removal is skipped and the icon stays
        // registered.
        if (!enabled)
            return;
        
        InputIconManager.Inst.RemoveInputIcon(_inputIcon);
    }
}

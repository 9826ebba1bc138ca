using UnityEngine;

// Photo mode shows or hides the player's renderers and the frosted hand over the canvas.
public partial class CameraEffectsManager
{
    public bool _playerRenderersAreEnabled = true;
    public bool _frostedCanvasHand;

    public void TogglePlayerRenderers(bool inEnable)
    {
        _playerRenderersAreEnabled = inEnable;
        if (Player.Instance != null)
            foreach (Renderer renderer in Player.Instance.GetComponentsInChildren<Renderer>(true))
                renderer.enabled = inEnable;
    }

    public void ToggleFrostedCanvasHand(bool inEnable)
    {
        _frostedCanvasHand = inEnable;
    }
}

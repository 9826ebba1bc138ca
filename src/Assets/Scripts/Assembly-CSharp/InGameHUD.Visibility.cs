using UnityEngine;

// When the HUD shows: the docked HUD option says always, never, or while its visibility timer runs (climbing sets it).
public partial class InGameHUD
{
    public void Update()
    {
        if (visibilityTimer > 0f)
            visibilityTimer = Mathf.Max(0f, visibilityTimer - Time.unscaledDeltaTime);

        UIManager.HUDShowOption option = _uiMgr != null ? _uiMgr.DockedHUD : UIManager.HUDShowOption.AlwaysShow;
        float target = option == UIManager.HUDShowOption.Disabled ? 0f
            : option == UIManager.HUDShowOption.AlwaysShow || visibilityTimer > 0f ? 1f : 0f;
        float speed = target > CanvasGroup.alpha ? fadeInSpeed : fadeOutSpeed;
        _fadingOut = target < CanvasGroup.alpha;
        CanvasGroup.alpha = Mathf.MoveTowards(CanvasGroup.alpha, target, speed * Time.unscaledDeltaTime);
    }
}

/*
 * Fades a renderer's main and emission colors between offColor and onColor when the player enters
 * or leaves a trigger handled by the base class. Entering fades the renderer on, or off when
 * reverse is set. Leaving does the opposite, but only when autoTrigger is set. The renderer is
 * hidden once a fade-out completes. Tutorial objects skip the color fade: they fade out the active
 * moving tutorial buttons and fade the tutorial info panel out and back in.
 */
using DG.Tweening;
using UnityEngine;

public class TriggerFadeInAndOutMaterial : TriggerOnlyByPlayer
{
    public bool tutorialObject;
    public bool autoTrigger;
    [Tooltip("Fade out when entering trigger")]
    public bool reverse;
    public Renderer render;
    public float fadeTime;
    public Color onColor;
    public Color offColor;
    public bool startOff;
    public Tweener _tweener;

    public void Start()
    {
        // Both colors start at offColor, so the first TurnOn fades up from it.
        render.material.SetColor("_Color", offColor);
        render.material.SetColor("_EmissionColor", offColor);

        if (startOff)
            render.gameObject.SetActive(false);
    }

    public void TurnOff()
    {
        render.gameObject.SetActive(true);
        // A paused tween does not complete, so an earlier fade-out cannot hide the renderer after
        // a later TurnOn.
        if (_tweener != null)
            _tweener.Pause();

        _tweener = render.material.DOColor(offColor, fadeTime);
        // The renderer is hidden only when this fade-out finishes.
        _tweener.OnComplete(() => render.gameObject.SetActive(false));
        
        render.material.DOColor(offColor, "_EmissionColor", fadeTime);
    }

    public void TurnOn()
    {
        render.gameObject.SetActive(true);
        if (_tweener != null)
            _tweener.Pause();
        _tweener = render.material.DOColor(onColor, fadeTime);

        render.material.DOColor(onColor, "_EmissionColor", fadeTime);
    }

    public override void EnterTriggerAction()
    {
        if (tutorialObject)
        {
            // Hide x, aButton if active 
            for (int i = 0; i < UIManager.Instance.tutorialUI.movingTutButtons.Length; i++)
            {
                if (UIManager.Instance.tutorialUI.movingTutButtons[i].gameObject.activeInHierarchy)
                {
                    UIManager.Instance.tutorialUI.movingTutButtons[i].enabled = false;

                    // The for-loop variable is shared across iterations, so the callback needs its
                    // own copy of this iteration's index.
                    int index = i;
                    UIManager.Instance.tutorialUI.movingTutButtons[i].gameObject.GetComponent<CanvasGroup>().LerpFloat(0f, 0.25f,
                        () => UIManager.Instance.tutorialUI.movingTutButtons[index].gameObject.SetActive(false));
                }
            }

            // Fades the panel out over 0.25 seconds, then re-enables every button and fades the
            // panel back in over another 0.25 seconds.
            UIManager.Instance.tutorialUI.moveTutorialInfo.LerpFloat(0f, 0.25f,
                () =>
                {
                    UIManager.Instance.tutorialUI.moveTutorialInfo.gameObject.SetActive(false);

                    // Reset button objects after for next time
                    for (int i = 0; i < UIManager.Instance.tutorialUI.movingTutButtons.Length; i++)
                    {
                        UIManager.Instance.tutorialUI.movingTutButtons[i].enabled = true;
                    }

                    UIManager.Instance.tutorialUI.moveTutorialInfo.gameObject.SetActive(true);

                    UIManager.Instance.tutorialUI.moveTutorialInfo.LerpFloat(1f, 0.25f);
                });

            return;
        }
        if (!reverse)
            TurnOn();
        else
            TurnOff();
    }

    public override void ExitTriggerAction()
    {
        if (!autoTrigger)
            return;

        if (!reverse)
            TurnOff();
        else
            TurnOn();
    }
}

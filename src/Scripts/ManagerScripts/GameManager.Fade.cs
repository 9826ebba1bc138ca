using System;
using UnityEngine;

// The screen fade that scene changes ask of the running game: GameMain's splash screen covers the screen, the overlay animator plays FadeIn/FadeOut.
public partial class GameManager
{
    public Animator FadeAnimator;
    public Coroutine _fadeOut;

    public void FadeOutImmediately()
    {
        CancelFadeOut();
        GameMain.Inst.FadeOut(false, null, 0f, 0f, 0f);
    }

    public void FadeIn()
    {
        if (FadeAnimator != null)
        {
            FadeAnimator.ResetTrigger("FadeOut");
            FadeAnimator.SetTrigger("FadeIn");
        }
        GameMain.Inst.FadeIn();
    }

    public void CancelFadeOut()
    {
        if (_fadeOut != null)
            GameMain.Inst.StopCoroutine(_fadeOut);
        _fadeOut = null;
    }

    // Fade out over inFadeTime, stay covered inHoldTime, then call inPostFade.
    public void DoFadeOut(Action inPostFade, float inFadeTime, float inHoldTime)
    {
        CancelFadeOut();
        _fadeOut = GameMain.Inst.StartCoroutine(GameMain.Inst.InternalFadeOut(false, null, inFadeTime + inHoldTime, inFadeTime, () => { _fadeOut = null; inPostFade?.Invoke(); }));
    }
}

/*
 * On enable, it can snap a RectTransform to offScale and tween it to onScale, and it can snap a
 * CanvasGroup to offAlpha and fade it to onAlpha. Play runs the same setup again. The two-argument
 * Play first jumps an Animator on this object to a state and fires a trigger. Disabling pauses
 * both tweens. CanvasGroupTweens.LerpFloat wraps DOFade and attaches a completion callback when
 * one is given.
 */
using DG.Tweening;
using UnityEngine;

public class UIOnEnableTweening : MonoBehaviour
{
    [Header("Scale Up")]
    public RectTransform target;
    public bool doScaleUp;
    public Ease scaleUpEase;
    public float scaleUpTime;
    public Tweener _scaleUpTweener;
    public Vector3 offScale;
    public Vector3 onScale;

    [Header("Fade In")]
    public CanvasGroup groupTarget;
    public bool doFadeIn;
    public Ease fadeInEase;
    public float fadeInTime;
    public Tweener _fadeInTweener;
    public float offAlpha;
    public float onAlpha;

    public void OnEnable()
    {
        if (doScaleUp)
        {
            target.transform.localScale = offScale;
            // The previous tween is paused so that a replay does not run alongside it.
            if (_scaleUpTweener != null)
                _scaleUpTweener.Pause();
            _scaleUpTweener = target.transform.DOScale(onScale, scaleUpTime).SetEase(scaleUpEase);
            // The exact end scale is set once the tween completes.
            _scaleUpTweener.OnComplete(() => target.transform.localScale = onScale);
        }

        if (doFadeIn)
        {
            groupTarget.alpha = offAlpha;
            if (_fadeInTweener != null)
                _fadeInTweener.Pause();
            // The fade starts from offAlpha, which was set just above.
            _fadeInTweener = groupTarget.LerpFloat(onAlpha, fadeInTime).SetEase(fadeInEase);
        }
    }

    public void Play()
    {
        OnEnable();
    }

    // Plays the enable tween, and on an animated prompt the state to start from and the one to move to.
    public void Play(string inFromState, string inToTrigger)
    {
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            // Forcing the state first means the trigger always moves on from inFromState.
            animator.Play(inFromState);
            animator.SetTrigger(inToTrigger);
        }
        OnEnable();
    }

    public void OnDisable()
    {
        if (_scaleUpTweener != null)
            _scaleUpTweener.Pause();
        if (_fadeInTweener != null)
            _fadeInTweener.Pause();
    }
}

public static class CanvasGroupTweens
{
    // Tweens the group's alpha to the value, calling back when it gets there.
    public static Tweener LerpFloat(this CanvasGroup inGroup, float inTo, float inTime, TweenCallback inOnComplete = null)
    {
        Tweener tweener = inGroup.DOFade(inTo, inTime);
        if (inOnComplete != null)
            tweener.OnComplete(inOnComplete);
        return tweener;
    }
}

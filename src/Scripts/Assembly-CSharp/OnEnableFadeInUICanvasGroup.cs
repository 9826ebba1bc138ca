/*
 * Holds settings for tweening a CanvasGroup's alpha from offAlpha to onAlpha over fadeTime with a
 * DOTween ease, keeping the tween in _tween.
 */
using DG.Tweening;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.UI;

public class OnEnableFadeInUICanvasGroup : MonoBehaviour
{
    /// <summary>
    /// CanvasGroup alpha runs from 0 to 1, so both alphas belong there.
    /// </summary>
    public float offAlpha;
    public float onAlpha;
    public float fadeTime;
    public Ease easeType;
    public CanvasGroup canvasGroup;
    
    public Tweener _tween;

    public void OnEnable()
    {
       
    }

    public void OnDisable()
    {
       
    }

    public void ToOn()
    {
      
    }
}

/*
 * Holds settings for tweening a Graphic's color from offColor to onColor over fadeTime with a
 * DOTween ease, keeping the tween in _tween.
 */
using DG.Tweening;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.UI;

public class OnEnableFadeInUI : MonoBehaviour
{
    public Color offColor;
    public Color onColor;
    public float fadeTime;
    public Ease easeType;
    public Graphic graphic;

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

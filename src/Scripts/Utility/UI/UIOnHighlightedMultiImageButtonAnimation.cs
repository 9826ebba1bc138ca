/*
 * Fires one of two animator triggers as a MultiImageButton gains or loses highlight, registering
 * the handler on enable and removing it on disable.
 */
using TalneRex.UI;
using UnityEngine;

public class UIOnHighlightedMultiImageButtonAnimation : MonoBehaviour
{
    public MultiImageButton targetMultiImageButton;
    public Animator targetAnimator;
    public string OnHighlightTrigger;
    public string OnUnHighlightTrigger;

    public void OnEnable()
    {
        targetMultiImageButton.OnHighlight(OnHighlight);
    }

    public void OnDisable()
    {
        targetMultiImageButton.RemoveOnHighlight(OnHighlight);
    }

    public void OnHighlight(bool inHighlighted)
    {
        if(inHighlighted)
        {
            targetAnimator.SetTrigger(OnHighlightTrigger);
        }
        else
        {
            targetAnimator.SetTrigger(OnUnHighlightTrigger);
        }
    }
}

/*
 * Lowers the shared cold increase multiplier while the player is inside and, while Acted holds,
 * writes this trigger's extra warming each frame; exit puts them back to 1 and 0.
 */
using UnityEngine;

public class WarmTrigger : TriggerOnlyByPlayer
{
    [Range(0, 1), Tooltip("Cold increase multiplier, 1 = no change to cold effect, 0 = no cold effect")]
    public float coldIncreaseMultiplier;
    [Tooltip("Any additional warming that happens in this trigger area.")]
    public float coldDecreaseBySecond;
    
    public override void Update()
    {
        base.Update();
        if (Acted)
            SyntaxHolder.coldDecreaseBySecond = coldDecreaseBySecond;
    }

    public override void EnterTriggerAction()
    {
        SyntaxHolder.coldIncreaseMultiplier = coldIncreaseMultiplier;
    }

    public override void ExitTriggerAction()
    {
        SyntaxHolder.coldIncreaseMultiplier = 1f;
        SyntaxHolder.coldDecreaseBySecond = 0f;
    }

}

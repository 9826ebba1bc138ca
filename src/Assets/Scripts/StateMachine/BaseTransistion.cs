using UnityEngine;

// Animator parameters that the action transitions of every character share.
public static class BaseTransistion
{
    // The additive layer's action type (AnimatorActionAdditive.ActionType); arm actions set it too.
    public static readonly int keyAdditiveActionInt = Animator.StringToHash("AdditiveAction");
    public static readonly int keyAdditiveArmInt = keyAdditiveActionInt;
    public static readonly int keyUpperBodyActionInt = Animator.StringToHash("TryActionUpperBody");
    public static readonly int keyLeftArmInt = Animator.StringToHash("TryActionLeftArm");
    public static readonly int keyRightArmInt = Animator.StringToHash("TryActionRightArm");
    public static readonly int keySpeedMultiplier = Animator.StringToHash("SpeedMultiplier");
}

using UnityEngine;

public class BaseBehavior : StateMachineBehaviour
{
    public Character _character;
    public Effectors _effectors;

    public virtual void Init(Character inCharacter)
    {
        _character = inCharacter;
        _effectors = inCharacter.GetComponent<Effectors>();
    }

    public static bool TransistioningOut(Animator inAnimator, int inStateShortNameHash, int inLayerIndex)
    {
        if (!inAnimator.IsInTransition(inLayerIndex))
            return false;

        return inAnimator.GetCurrentAnimatorStateInfo(inLayerIndex).shortNameHash == inStateShortNameHash;
    }

    public static bool TransistioningOut(Animator inAnimator, string inStateTag, int inLayerIndex)
    {
        if (!inAnimator.IsInTransition(inLayerIndex))
            return false;

        return inAnimator.GetCurrentAnimatorStateInfo(inLayerIndex).IsTag(inStateTag);
    }
}

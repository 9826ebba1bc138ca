/*
 * Base for character animator state behaviours. Init caches the Character and its Effectors, the
 * properties forward to that character, and the static helpers read the animator's state time and
 * transition status.
 */
using UnityEngine;

public class BaseBehavior : StateMachineBehaviour
{
    public Character _character;
    public Effectors _effectors;

    // The character and its objects, as the state behaviours name them.
    public Character character { get { return _character; } }
    public Character inCharacter { get { return _character; } }
    public Transform transform { get { return _character.transform; } }
    public GameObject gameObject { get { return _character.gameObject; } }
    public Animator animator { get { return _character.Animator; } }

    public Character GetCharacter(Animator inAnimator)
    {
        // The animator's parents are searched only while no Character is cached; after that the
        // cached one is returned.
        if (_character == null)
            _character = inAnimator.GetComponentInParent<Character>();
        return _character;
    }

    // Time through the state's current loop, 0 to 1; a state that does not loop stays at 1 once it ends.
    public static float GetNormalizedTime(Animator inAnimator, AnimatorStateInfo inStateInfo, int inLayerIndex)
    {
        // Looping, a normalizedTime of 2.3 gives 0.3; not looping, 1.4 gives 1.
        return inStateInfo.loop ? Mathf.Repeat(inStateInfo.normalizedTime, 1f) : Mathf.Clamp01(inStateInfo.normalizedTime);
    }

    public virtual void Init(Character inCharacter)
    {
        _character = inCharacter;
        _effectors = inCharacter.GetComponent<Effectors>();
    }

    public static bool TransistioningOut(Animator inAnimator, int inStateShortNameHash, int inLayerIndex)
    {
        if (!inAnimator.IsInTransition(inLayerIndex))
            return false;

        // During a transition the current state is the one being left, so a match means this state
        // is transitioning out.
        return inAnimator.GetCurrentAnimatorStateInfo(inLayerIndex).shortNameHash == inStateShortNameHash;
    }

    public static bool TransistioningOut(Animator inAnimator, string inStateTag, int inLayerIndex)
    {
        if (!inAnimator.IsInTransition(inLayerIndex))
            return false;

        return inAnimator.GetCurrentAnimatorStateInfo(inLayerIndex).IsTag(inStateTag);
    }
}

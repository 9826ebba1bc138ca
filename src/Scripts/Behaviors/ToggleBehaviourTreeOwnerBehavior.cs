/*
 * Switches the character's behaviour tree owner on or off at chosen points of an animator state.
 * Init finds the owner on the character, OnStateEnter clears every toggle's done flag, and
 * OnStateUpdate hands the state's normalized time to each toggle. Each toggle acts at most once
 * per visit, in array order, so a later entry that fires on the same frame wins.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Animations;

using NodeCanvas.BehaviourTrees;

public class ToggleBehaviourTreeOwnerBehavior : BaseBehavior
{
    [System.Serializable]
    public class BehaviourTreeOwnerToggle
    {
        public bool toggle;
        [Range(0, 1)]
        [Tooltip("When we want to call this. The time is in %. 0.5 means will call when the animation is half way")]
        public float normalizedTime;
        [HideInInspector]
        public bool toggled;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute(BehaviourTreeOwner bto, float inCurrentTime)
        {
            // Fires on the first update at or past normalizedTime, not exactly at it; toggled then
            // holds it off until OnStateEnter clears it.
            if (toggled || inCurrentTime < normalizedTime)
                return;
            toggled = true;
            bto.enabled = toggle;
        }
    };

    public BehaviourTreeOwnerToggle[] toggles;

    public BehaviourTreeOwner _bto;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);
        _bto = inCharacter.GetComponent<BehaviourTreeOwner>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach (BehaviourTreeOwnerToggle t in toggles)
            t.toggled = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)       
    {
        if (_bto == null)
            return;
        float time = GetNormalizedTime(animator, stateInfo, layerIndex);
        foreach (BehaviourTreeOwnerToggle t in toggles)
            t.Execute(_bto, time);
    }
}

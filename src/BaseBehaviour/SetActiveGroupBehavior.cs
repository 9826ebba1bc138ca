/*
 * Turns named groups on or off on the character's SetActiveGroup component at chosen points of an
 * animator state. Init caches that component. OnStateEnter clears each Group's fired flag and
 * increments the entry count. OnStateUpdate passes each Group the time within the current loop,
 * and OnStateExit runs each Group once more at time 1 so a switch not yet reached still fires.
 * With replayOnLoop, the frame that crosses into a new loop resets the Groups instead of executing
 * them.
 */
using UnityEngine;
using TalneRex.Utility;

public class SetActiveGroupBehavior : BaseBehavior
{
    [System.Serializable]
    public class Group
    {
		[Tooltip("Which group we want to Activate or Deactivate")]
        public string group;
		[Tooltip("Check to Activate or don't check to Deactivate the group")]
        public bool active;
		[Range(0,1)]
		[Tooltip("When we want to call this. The time is in %. 0.5 means will call when the animation is half way")]
        public float normalizedTime;
		[Tooltip("A count is kept for how many times this state has been entered, when it reaches this number, this SetActive will play. 0 or -1 means play everytime.")]
		public int playOnEnterCount;
		[Tooltip("Do we want to play this if the animation is transitionng?")]
		public bool playDuringTransition;
        /// <summary>
        /// Set once the group has fired in this pass; Execute skips the group while it is true.
        /// </summary>
        public bool _called;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Reset(SetActiveGroup inTarget, float inCurrentTime = 0)
        {
            // Rewinding to a time before the trigger point clears the flag. A time already past
            // the trigger marks the group fired and switches it off.
            if (_called && inCurrentTime < normalizedTime)
                _called = false;
            if (inCurrentTime > normalizedTime)
            {
                _called = true;
                inTarget.InternalActive(group, false);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Execute(SetActiveGroup inTarget, float inCurrentTime, int inEnterCount)
        {
			// Without playDuringTransition, the group fires only when the target reports no
			// transition in progress.
			bool transitionCheck = playDuringTransition;
			if (!transitionCheck)
				transitionCheck = !inTarget.IsEventInTransition();
			
			if ( transitionCheck &&
                    _called == false && normalizedTime <= inCurrentTime && (playOnEnterCount <= 0 || playOnEnterCount == inEnterCount))
            {
                inTarget.InternalActive(group, active);
                _called = true;
            }
        }
    }

    public bool replayOnLoop = false;
    public Group[] groups;

    public SetActiveGroup _setActiveGroup;
    /// <summary>
    /// Number of whole loops completed, e.g. normalizedTime 2.3 gives 2.
    /// </summary>
    public int _currentLoop;
    public int _enterCount;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void Init (Character inCharacter)
	{
		_setActiveGroup = inCharacter.GetComponent<SetActiveGroup> ();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (layerIndex < 0)
			return;

		for (int i = 0; i < groups.Length; i++)
		{
			groups[i]._called = false;
			groups[i].Reset (_setActiveGroup, 0);
		}

		_currentLoop = Mathf.FloorToInt (stateInfo.normalizedTime);
		// Incremented after the reset, so the first entry counts as 1 and matches a
		// playOnEnterCount of 1.
		_enterCount += 1;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Fraction of the current loop, e.g. 2.3 gives 0.3.
        float t = stateInfo.normalizedTime % 1.0f;
        if ( animator.IsInTransition(layerIndex) )
        {
            // During a transition, the raw time minus the transition duration is used instead, and
            // it is not wrapped to a single loop.
            t = stateInfo.normalizedTime - animator.GetAnimatorTransitionInfo(layerIndex).duration;
        }

        // On the frame a new loop starts, Groups are reset with time 0 and none execute until the
        // next update.
        if (replayOnLoop && Mathf.FloorToInt(stateInfo.normalizedTime) != _currentLoop )
        {
            for (int i = 0; i < groups.Length; ++i )
            {
                groups[i].Reset(_setActiveGroup);
            }
            _currentLoop = Mathf.FloorToInt(stateInfo.normalizedTime);
        }
        else
        {
            for (int i = 0; i < groups.Length; i++)
            {
                groups[i].Execute(_setActiveGroup, t, _enterCount);
            }

        }
    }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		for (int i = 0; i < groups.Length; i++)
        {
            // Time 1 passes every normalizedTime in the 0 to 1 range, so unfired groups fire here
            // if the entry count and transition checks allow.
            groups[i].Execute(_setActiveGroup, 1, _enterCount);
        }
    }
}

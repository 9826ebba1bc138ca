/*
 * Lets an animation state make players on the character's blackboard start a pendulum, at most
 * once per group per state visit. Init caches the blackboard, OnStateEnter clears every group's
 * _chanceSucceed, and each OnStateUpdate passes the current normalized time to every
 * PendulumGroup. Once rangeStart is reached, a group rolls its chance each frame, gated by the
 * animator's Climbing and EnterClimb bools, and is forced to succeed late in its range; on success
 * it calls TriggerPendulum on each Player found under its blackboard names.
 */
using NodeCanvas.Framework;
using UnityEngine;

public class SetPendulumBehavior : BaseBehavior {

	[System.Serializable]
	public class PendulumGroup
	{
		[TalneRex.Utility.MinMaxRange(0, 1)]
		[TooltipAttribute("The start and end time to make the player pendulum. The time is in %. 0.5 means will call when the animation is half way")]
		public TalneRex.Utility.MinMaxRange normalizedTime;
		
		[Range(0,1)]
		[TooltipAttribute("The Chance a pendulum will happen. 1 = 100%")]
		public float chance;

		public bool setDuringClimb;

		public bool setWhileNoClimb = false;

        public bool setBaseOnFloatParam;

        public string floatParamName;

        public bool floatParamSetWhenValueOverThreshold;

        public float floatParamThreshold;

        public string floatParamThresholdDifficulty;
        
        [TooltipAttribute("The blackboard parameter name to find the player")]
        public string[] playerOnBlackboard;

		/// <summary>
		/// Latched per visit: once true, Process does nothing until ResetChance clears it, so
		/// TriggerPendulum fires once per group per visit.
		/// </summary>
		public bool _chanceSucceed;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ResetChance()
		{
			_chanceSucceed = false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    public void Process(NodeCanvas.Framework.Blackboard inOwner, float inCurrentTime, float inDuration, Animator inAnimator)
	    {
		    
		    if (_chanceSucceed == false && normalizedTime.rangeStart <= inCurrentTime)
		    {
		        // Unless setWhileNoClimb is set, the group waits while Climbing is false;
		        // returning leaves _chanceSucceed false, so it retries next frame.
		        if (!setWhileNoClimb && inAnimator.GetBool("Climbing") == false) return;
		        
		        var normalizedEndTime = normalizedTime.rangeEnd;
		        // An end outside 0..1 is treated as 1, the end of the clip.
		        if (normalizedEndTime < 0 || normalizedEndTime > 1)
		            normalizedEndTime = 1;

		        var value = inCurrentTime - normalizedTime.rangeStart;
		        var maxValue = normalizedEndTime - normalizedTime.rangeStart;

		        //Determines how frequently a success can be made.
		        const int clampRate = 10;

		        //Clamp to various values to reduce any checking time we take
		        int clampValue = Mathf.CeilToInt((value / maxValue) * clampRate);
		        int clampMax = Mathf.RoundToInt(maxValue * clampRate);
		        // Forced success: with range 0.2 to 0.7, maxValue is 0.5 and clampMax is 5; at
		        // time 0.45, value 0.25 gives clampValue ceil(0.5 × 10) = 5, which already
		        // succeeds.
		        if (clampValue >= clampMax)
		            _chanceSucceed = true;

		        // EnterClimb blocks the roll unless setDuringClimb is set, but a success forced by
		        // the check above still goes through.
		        if (_chanceSucceed == false && !setDuringClimb && inAnimator.GetBool("EnterClimb"))
		            return;

		        //Basically clamp it so that once it's in the clamp it acts as a 100% chance,
		        //keeps the visual look of 0-100 for chance.

		        float chanceToUse = chance;
        
		        // Either float parameter at or above floatParamThreshold makes the chance certain;
		        // both are compared against that same threshold.
		        if (setBaseOnFloatParam && inAnimator.GetFloat(floatParamName) >= floatParamThreshold)
		            chanceToUse = 1;
        
		        if (setBaseOnFloatParam && inAnimator.GetFloat(floatParamThresholdDifficulty) >= floatParamThreshold)
		            chanceToUse = 1;

		        // A failed roll leaves the flag false and is retried on every later update, so the
		        // odds over the whole range grow with the frame count.
		        if (chanceToUse >= 1 || UnityEngine.Random.value <= chanceToUse)
		           _chanceSucceed = true;

		        if (_chanceSucceed)
		        {
		            for (int i = 0; i < playerOnBlackboard.Length; i++)
		            {
		                string blackboard = playerOnBlackboard[i];
                
		                object player;
		                
		                // Names holding no Player value are skipped; every Player found is
		                // triggered.
		                if (inOwner.TryGetValue(blackboard, typeof(Player), out player))
		                {
		                    Player p = (Player)player;
		                    p.TriggerPendulum();
		                }
		            }
		        }
		    }		    
	    }
    }

    public PendulumGroup[] pendulumGroup;
	[Tooltip("Once is out of pendulum time range, the player will continue pendulum this amount of time")]
	public float continueDuration;
	[Tooltip("If true pendulum will be set while transitioning out of the animation.")]
	public bool setPendulumOnTransitionOut = false;

	public int _currentLoop;
	public NodeCanvas.Framework.Blackboard _blackboard;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void Init (Character inCharacter)
	{
		base.Init(inCharacter);
		// Cached once here; OnStateUpdate hands it to every group on each frame.
		_blackboard = inCharacter.Blackboard;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void ResetChance()
	{
		for (int i = 0; i < pendulumGroup.Length; i++)
		{
			pendulumGroup [i].ResetChance ();
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		ResetChance ();
		
	}
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		var normalizedTime = GetNormalizedTime(animator, stateInfo, layerIndex);

		for (int i = 0; i < pendulumGroup.Length; ++i)
		{
			pendulumGroup[i].Process(_blackboard, normalizedTime, stateInfo.length, animator);
		}
	}
}

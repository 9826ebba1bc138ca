/*
 * Base class for state behaviours that treat a group of animator states as one state machine
 * state. The enter and exit hooks run the base hooks and the FSMStyle virtuals only when stateTag
 * is empty or TransistioningOutTagOrName returns true. An accepted entry records the frame in
 * _updatedFrame. Update always runs, but first retries entry while _updatedFrame is still zero.
 * Subclasses override FSMStyleEnter, FSMStyleUpdate and FSMStyleExit rather than the animator
 * hooks.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class FSMBehavior : BaseBehavior
{
	[Tooltip("If this is using in sub-state machine and it can contain multiple state, then we use this tag to know they are the same state behavior or not")]
	public string stateTag;

	[Tooltip("When two states claim the character at once, the higher priority one keeps it")]
	public int priority;

	/// <summary>
	/// Frame number of the last accepted entry. Zero means no entry has been accepted yet, and
	/// OnStateUpdate checks for that.
	/// </summary>
	public int _updatedFrame;

	/// <summary>
	/// These operators compare only priority, so two behaviours with equal priority are neither
	/// greater nor less. Both operands are dereferenced.
	/// </summary>
	public static bool operator >(FSMBehavior inA, FSMBehavior inB) { return inA.priority > inB.priority; }
	public static bool operator <(FSMBehavior inA, FSMBehavior inB) { return inA.priority < inB.priority; }
	public bool Exit
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// True only during the frame in which an entry was accepted.
			return Time.frameCount == _updatedFrame;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TransistioningOutTagOrName(Animator inAnimator, int inStateShortNameHash, int inLayerIndex)
	{
		// True when stateTag is empty and the layer is in a transition, or when the layer is not
		// in a transition and its current state lacks stateTag. For example, with stateTag
		// "Attack" and the layer settled in a state tagged "Attack", the result is false, so
		// moving within the tagged group does not count as leaving it.
		return (string.IsNullOrEmpty(stateTag) && inAnimator.IsInTransition(inLayerIndex))
			|| (!inAnimator.IsInTransition(inLayerIndex) && !inAnimator.GetCurrentAnimatorStateInfo(inLayerIndex).IsTag(stateTag));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		bool transistionTagOrName = TransistioningOutTagOrName(animator, stateInfo.shortNameHash, layerIndex);

		if (string.IsNullOrEmpty(stateTag) || transistionTagOrName)
		{
			_updatedFrame = Time.frameCount;
			base.OnStateEnter(animator, stateInfo, layerIndex);
			FSMStyleEnter(animator, stateInfo, layerIndex);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// If entry was skipped because the tag check failed, entry is retried on every update
		// until one is accepted.
		if (_updatedFrame == 0)
		{
			OnStateEnter(animator, stateInfo, layerIndex);
		}

		base.OnStateUpdate(animator, stateInfo, layerIndex);
		FSMStyleUpdate(animator, stateInfo, layerIndex);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		bool transistionTagOrName = TransistioningOutTagOrName(animator, stateInfo.shortNameHash, layerIndex);

		if (string.IsNullOrEmpty(stateTag) || transistionTagOrName)
		{
			base.OnStateExit(animator, stateInfo, layerIndex);
			FSMStyleExit();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void FSMStyleEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void FSMStyleUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void FSMStyleExit() { }
}

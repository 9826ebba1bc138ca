/*
 * Scales the player's hunger and exhaustion rates while they are inside: entry multiplies them by
 * factors read from difficulty keys in Awake, and exit divides by the same factors.
 */
using TalneRex;
using UnityEngine;
using System.Runtime.CompilerServices;

public class TriggerReduceSurvivalBurn : TriggerOnlyByPlayer
{
	public float _hungerMultiplier;
	public string hungerReduceSurvivalBurnDifficulty;
	public float _exhaustionMultiplier;
	public string exhaustionReduceSurvivalBurnDifficulty;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Awake()
	{
		base.Awake();

		// Read once in Awake, so later key changes do not affect this trigger.
		_hungerMultiplier = KernelHelper.GetKeyFloatValue(hungerReduceSurvivalBurnDifficulty);
		_exhaustionMultiplier = KernelHelper.GetKeyFloatValue(exhaustionReduceSurvivalBurnDifficulty);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		Exhaustion playerStatistics = PlayerGameObject.GetComponentInChildren<Exhaustion>();
		playerStatistics.hungerMultiplier *= _hungerMultiplier;
		// For example, 1.0 times 0.5 is 0.5 inside, and exit's division by 0.5 gives 1.0 again;
		// enters and exits must pair up for this to hold.
		playerStatistics.exhaustionMultiplier *= _exhaustionMultiplier;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		Exhaustion playerStatistics = PlayerGameObject.GetComponentInChildren<Exhaustion>();
		playerStatistics.hungerMultiplier /= _hungerMultiplier;
		playerStatistics.exhaustionMultiplier /= _exhaustionMultiplier;
	}
}

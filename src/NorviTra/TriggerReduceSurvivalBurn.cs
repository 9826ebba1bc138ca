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

		_hungerMultiplier = KernelHelper.GetKeyFloatValue(hungerReduceSurvivalBurnDifficulty);
		_exhaustionMultiplier = KernelHelper.GetKeyFloatValue(exhaustionReduceSurvivalBurnDifficulty);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		PlayerStatistics playerStatistics = Character.localCharacter.GetComponent<PlayerStatistics>();
		playerStatistics.hungerBurnMultiplier *= _hungerMultiplier;
		playerStatistics.exhaustionBurnMultiplier *= _exhaustionMultiplier;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		PlayerStatistics playerStatistics = Character.localCharacter.GetComponent<PlayerStatistics>();
		playerStatistics.hungerBurnMultiplier /= _hungerMultiplier;
		playerStatistics.exhaustionBurnMultiplier /= _exhaustionMultiplier;
	}
}

using System.Runtime.CompilerServices;

public class TriggerNoSunShafts : TriggerOnlyByPlayer
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
	}
}
